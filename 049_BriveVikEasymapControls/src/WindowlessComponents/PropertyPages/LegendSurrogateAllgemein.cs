using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Analysis.LegendComponents.PropertyPages;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.Common.Converters;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents;
using System.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Dieser Surrogate wird benutzt, um den Kopf einer Legende über das Eigenschaftenfenster zu fomatieren.
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class LegendSurrogateAllgemein : GenericSurrogate
    {
        #region Constructor

        /// <summary>
        /// Erstellt einen Surrogate und initialisiert ihn für die übergebenen Legende.
        /// </summary>
        /// <param name="legende">Eine Legende deren Kopf formatiert werden soll.</param>
        public LegendSurrogateAllgemein(WindowlessComponent legende) : base(legende)
        {

        }
        #endregion

        #region CTor

        /// <summary>
        /// initialize
        /// </summary>
        static LegendSurrogateAllgemein()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateAllgemein));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Are child controls lockable?
        /// </summary>
        public override bool ShowLockChilds { get { return false; } }

        /// <summary>
        /// comment is preset from BaseMapLegend
        /// </summary>
        protected override bool ShowComment { get { return true; } }
        #endregion

        #region Sichtbarkeit

        /// <summary>
        /// The standard visibility entry is hidden because VisibleExt below takes its place.
        /// </summary>
        public override bool ShowSichtbarkeit => false;

        /// <summary>
        /// Gets or sets the visibility and the visibility mode
        /// </summary>
        [CategorySichtbarkeit]
        [LTPropertyRes("CustomVisibility", Order = 11)]
        [TypeConverter(typeof(CombinedVisibilityModesConverter))]
        public CombinedVisibilityModes VisibleExt
        {
            // Visibility and visibility mode are shown together as a single combined value.
            get { return VisibilityPresentation.GetCombinedVisibility(m_wc); }
            set { VisibilityPresentation.SetCombinedVisibility(m_wc, value); }
        }
        #endregion

        /// <summary>
        /// if set, the values of the grid are from the analysis.
        /// </summary>
        protected Analysis Analyse
        {
            get
            {
                // Found by reflection because only some components have a property named Analyse.
                // If there is none, the result is null.
                var pi = m_wc.GetType().GetProperty(nameof(Analyse));
                if (pi == null)
                {
                    return null;
                }

                // If the property holds something that is not an Analysis, the result is also
                // null.
                return pi.GetValue(m_wc, null) as Analysis;
            }
        }


        /// <summary>
        /// Read-only in the grid, with no setter. It shows which analysis supplies the grid values.
        /// </summary>
        [CategoryBezug]
        [LTPropertyRes("Analyse", Order = 23)]
        [TypeConverter(typeof(AnalysisConverter))]
        [Editor(typeof(AnalysisUITypeEditor), typeof(LTTypeEditor))]
        public Analysis SourceAnalyse
        {
            get { return Analyse; }
        }

    }
}
