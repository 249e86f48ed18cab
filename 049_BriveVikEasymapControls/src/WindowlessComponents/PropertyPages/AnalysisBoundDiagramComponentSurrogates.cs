/*
 * Wraps an analysis-bound diagram component for the designer's property grid, exposing its size
 * source and, when the size comes from the analysis, the chart's data-change sizing mode. The
 * static constructor registers a description provider for this type, and that provider adds the
 * chart's persisted properties to the grid. A designer verb lets the user reset the component's
 * own settings.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// A property page for legendcomponent configuration in the designer
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    internal class AnalysisBoundDiagramComponentSurrogates : VerbHost
    {
        #region Fields

        private AnalysisBoundDiagramComponent m_tabElem;
        private LegendSurrogateEinstellungen m_defaultEinstellungen;
        private DesignerVerb m_dvReset;
        #endregion

        /// <summary>
        /// A static constructor runs before the first instance is created, so the provider is in
        /// place before any surrogate is shown.
        /// </summary>
        static AnalysisBoundDiagramComponentSurrogates()
        {
            AdditionalChartPropertiesDescriptionProvider.Register(typeof(AnalysisBoundDiagramComponentSurrogates));
        }

        #region Constructor

        /// <summary>
        /// Initialize this legendcomponent
        /// </summary>
        /// <param name="tabElem">the legendcomponent</param>
        public AnalysisBoundDiagramComponentSurrogates(AnalysisBoundDiagramComponent tabElem)
        {
            m_tabElem = tabElem;

            m_defaultEinstellungen = new LegendSurrogateEinstellungen(tabElem);
            AddVerbs();
        }
        #endregion

        #region Methods

        private void AddVerbs()
        {
            m_dvReset = new DesignerVerb(PropertyPages_Resources.EinstellungenDerAnalyseUebernehmen, (s, a) => ResetOwnSettings())
            {
                Enabled = true
            };

            AddVerb(m_dvReset);
        }
        #endregion

        public AnalysisBoundDiagramComponent Diagramm
        {
            get
            {
                return m_tabElem;
            }
        }

        #region Properties

        /// <summary>
        /// RefreshProperties.All makes the grid re-query every property after a change, so
        /// DataChangeSizingMode appears or disappears as the size source switches to or from
        /// Analysis.
        /// </summary>
        [CategoryRes("Diagrammgroesse", 12)]
        [LTPropertyRes("Berechnung", Order = 1)]
        [TypeConverter(typeof(DiagramSizeSourcesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public DiagramSizeSources SizeSource
        {
            get
            {
                return m_tabElem.SizeSource;
            }
            set
            {
                m_tabElem.SizeSource = value;
            }
        }

        /// <summary>
        /// Visibility condition for DataChangeSizingMode: true only when the size source is
        /// Analysis.
        /// </summary>
        private bool ShowDataChangeSizingMode
        {
            get
            {
                return SizeSource == DiagramSizeSources.Analysis;
            }
        }

        [CategoryRes("Diagrammgroesse", 12)]
        [LTPropertyRes("DynamischeGroessenanpassung", Order = 2, Condition = nameof(ShowDataChangeSizingMode))]
        [TypeConverter(typeof(Charts.DataChangeSizingModeTypeConverter))]
        public Charts.DataChangeSizingModes DataChangeSizingMode
        {
            get
            {
                // If the component or chart is missing, or the chart is not a BaseOneDimChart,
                // reads fall back to Change and writes are silently dropped.
                return (m_tabElem?.MultiChart as Charts.BaseOneDimChart)?.DataChangeSizingMode ?? Charts.DataChangeSizingModes.Change;
            }
            set
            {
                if (m_tabElem?.MultiChart is Charts.BaseOneDimChart mc)
                {
                    mc.DataChangeSizingMode = value;
                }
            }
        }

        private void ResetOwnSettings() => m_tabElem.ResetOwnSettings();
        #endregion
    }
}
