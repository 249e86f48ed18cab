/*
 * Lets a property grid edit which component supplies an area legend's entries. The legend
 * component is wrapped in a GenericSurrogate. The static constructor registers the
 * type-description provider for this type. LegendRoot reads and writes the legend's LegendProvider
 * as a WindowlessComponent. Its WindowlessComponentEnumerator attribute names MasterEnumerator,
 * which supplies the candidate components for the editor's list.
 */
using System.Collections;
using System.ComponentModel;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.WindowlessComponents.TypeEditor;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AreaLegend
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class LegendSurrogateAreaLegendAllgemein : GenericSurrogate
    {
        /// <summary>
        /// Kept as LegendComponent rather than relying on the base class, so the properties below
        /// can reach LegendProvider and can try the cast to GeographicLegendComponent.
        /// </summary>
        private LegendComponent m_legende;

        public LegendSurrogateAreaLegendAllgemein(LegendComponent legende)
            : base(legende)
        {
            m_legende = legende;
        }

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, so the
        /// provider is in place before any instance is described.
        /// </summary>
        static LegendSurrogateAreaLegendAllgemein()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateAreaLegendAllgemein));
        }

        /// <summary>
        /// Gets the candidates from the legend when it is a GeographicLegendComponent. If the cast
        /// fails or that enumerator is null, it returns an empty array, so the editor gets an empty
        /// list rather than null.
        /// </summary>
        public IEnumerable MasterEnumerator
        {
            get
            {
                var mli = m_legende as GeographicLegendComponent;
                return mli?.MasterEnumerator ?? new WindowlessComponent[] { };
            }
        }

        [TypeConverter(typeof(WindowlessComponentConverter))]
        [CategoryBezug]
        [LTPropertyResAttribute("Ebene", Order = 32)]
        [WindowlessComponentEnumerator("MasterEnumerator")]
        [Editor(typeof(WindowlessComponentTypeEditor), typeof(LTTypeEditor))]
        public WindowlessComponent LegendRoot
        {
            get
            {
                // Gives null when the current provider is not a WindowlessComponent, even if one
                // is set.
                return m_legende.LegendProvider as WindowlessComponent;
            }
            set
            {
                // The value is passed on as is; a null clears the provider.
                m_legende.LegendProvider = value;
            }
        }

        protected override bool ShowComment
        {
            get
            {
                return true;
            }
        }
    }
}
