/*
 * Lets a property grid edit an analysis-bound diagram. It shows how the diagram size is worked
 * out, and offers a designer verb that takes over the analysis's settings again. The static
 * constructor registers AdditionalChartPropertiesDescriptionProvider, so the chart's persisted
 * properties appear next to the two properties declared here. DataChangeSizingMode is visible only
 * while SizeSource is DiagramDefined.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using BriveVik.Charts;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Diagram
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    internal class AnalysisBoundDiagramComponentSurrogates : VerbHost
    {
        private AnalysisBoundDiagramComponent m_tabElem;
        private HeaderedGridSurrogateEinstellungen m_defaultEinstellungen;
        private DesignerVerb m_dvReset;

        static AnalysisBoundDiagramComponentSurrogates()
        {
            AdditionalChartPropertiesDescriptionProvider.Register(typeof(AnalysisBoundDiagramComponentSurrogates));
        }

        public AnalysisBoundDiagramComponentSurrogates(AnalysisBoundDiagramComponent tabElem)
        {
            m_tabElem = tabElem;
            m_defaultEinstellungen = new HeaderedGridSurrogateEinstellungen(tabElem);
            // The verb is added in the constructor, so it is available as soon as the surrogate
            // exists.
            AddVerbs();
        }

        private void AddVerbs()
        {
            // The verb's handler forwards to ResetOwnSettings, which calls the diagram's own
            // ResetOwnSettings.
            m_dvReset = new DesignerVerb(PropertyPages_Resources.EinstellungenDerAnalyseUebernehmen, (s, a) => ResetOwnSettings());
            m_dvReset.Enabled = true;
            AddVerb(m_dvReset);
        }

        public AnalysisBoundDiagramComponent Diagramm
        {
            get { return m_tabElem; }
        }

        [CategoryResAttribute("Diagrammgroesse", 12)]
        [LTPropertyResAttribute("Berechnung", Order = 1)]
        [TypeConverter(typeof(DiagramSizeSourcesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public DiagramSizeSources SizeSource
        {
            get { return m_tabElem.SizeSource; }
            set { m_tabElem.SizeSource = value; }
        }

        /// <summary>
        /// Named as the Condition of DataChangeSizingMode, so that property is listed only in
        /// DiagramDefined mode.
        /// </summary>
        bool ShowDataChangeSizingMode => SizeSource == DiagramSizeSources.DiagramDefined;

        [CategoryResAttribute("Diagrammgroesse", 12)]
        [LTPropertyResAttribute("DynamischeGroessenanpassung", 
            Order = 2, Condition = nameof(ShowDataChangeSizingMode))]
        [TypeConverter(typeof(DataChangeSizingModeTypeConverter))]
        public DataChangeSizingModes DataChangeSizingMode
        {
            get
            {
                // With no diagram, or a chart that is not a BaseOneDimChart, this shows Wide; the
                // setter then drops the value without error.
                BaseOneDimChart mychart = m_tabElem?.MultiChart as BaseOneDimChart;
                return mychart?.DataChangeSizingMode ?? DataChangeSizingModes.Wide;
            }
            set
            {
                BaseOneDimChart mychart = m_tabElem?.MultiChart as BaseOneDimChart;
                if (mychart != null)
                    mychart.DataChangeSizingMode = value;
            }
        }

        private void ResetOwnSettings()
        {
            m_tabElem.ResetOwnSettings();
        }
    }
}
