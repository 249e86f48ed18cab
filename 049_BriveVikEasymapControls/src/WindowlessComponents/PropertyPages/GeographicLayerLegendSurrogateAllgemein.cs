using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.WindowlessComponents.TypeEditor;
using System.Collections;
using System.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Dieser Surrogate wird benutzt, um den Kopf einer Legende über das Eigenschaftenfenster zu fomatieren.
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class GeographicLayerLegendSurrogateAllgemein : GenericSurrogate
    {
        /// <summary>
        /// Also cast to EMGeographicLayerLegend in MasterEnumerator, so the legend passed in must
        /// be of that type or reading it throws.
        /// </summary>
        private GeographicLayerLegend m_legende;

        #region Constructor

        /// <summary>
        /// Erstellt einen Surrogate und initialisiert ihn für die übergebenen Legende.
        /// </summary>
        /// <param name="legende">Eine Legende deren Kopf formatiert werden soll.</param>
        public GeographicLayerLegendSurrogateAllgemein(GeographicLayerLegend legende) : base(legende)
        {
            m_legende = legende;
        }
        #endregion

        #region CTor

        /// <summary>
        /// initialize
        /// </summary>
        static GeographicLayerLegendSurrogateAllgemein()
        {
            // Registering the type lets the LT attributes on the properties below decide how the
            // grid shows them.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(GeographicLayerLegendSurrogateAllgemein));
        }

        #endregion

        #region Properties

        /// <summary>
        /// The EnumerationProvider of the parent map
        /// </summary>
        public IEnumerable MasterEnumerator
        {
            get
            {
                // Supplies the maps offered in the Master drop-down.
                // WindowlessComponentEnumeratorAttribute finds it by this name.
                return ((EMGeographicLayerLegend)m_legende).MasterEnumerator;
            }
        }
        /// <summary>
        /// Die Karte, zu deren Legende dieses Objekt gehört.
        /// </summary>
        [TypeConverter(typeof(WindowlessComponentConverter))]
        [CategoryBezug]
        [LTPropertyRes("Karte", Order = 31)]
        [WindowlessComponentEnumeratorAttribute("MasterEnumerator")]
        [Editor(typeof(WindowlessComponentTypeEditor), typeof(LTTypeEditor))]
        public GeographicArea Master
        {
            get
            {
                // Changing the value links the legend to a different map.
                return (m_legende).GeographicArea;
            }
            set
            {
                (m_legende).GeographicArea = value;
            }
        }

        /// <summary>
        /// comment is preset from BaseMapLegend
        /// </summary>
        protected override bool ShowComment { get { return true; } }
        #endregion
    }
}
