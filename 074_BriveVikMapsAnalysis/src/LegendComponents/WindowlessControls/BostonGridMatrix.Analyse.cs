/*
 * Links a Boston grid area colouring analysis to the matrix. Setting Analyse wraps the analysis in
 * a new legend connector for the first design feature. Both the setter and every description
 * change from that connector recompute KlassifizierungDescription through GetAnalyseDescription.
 * At most one connector is subscribed at a time.
 */
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
    public partial class BostonGridMatrix
    {
        private BostonGridFlaechenfaerbung m_analyse;
        private ComponentLegendConnector m_analyseConnector;

        /// <summary>
        /// The analysis whose classification the matrix shows. The matrix takes its description
        /// from the analysis through a legend connector (as the 2D grid editor does) and follows
        /// its changes; null clears the description.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public BostonGridFlaechenfaerbung Analyse
        {
            get { return m_analyse; }
            set
            {
                // The old connector is unhooked first, so a replaced analysis no longer pushes
                // descriptions into this matrix; it is only dropped, not disposed.
                if (m_analyseConnector != null)
                {
                    m_analyseConnector.LegendDescriptionChanged -= AnalyseConnector_LegendDescriptionChanged;
                    m_analyseConnector = null;
                }

                m_analyse = value;

                if (m_analyse != null)
                {
                    m_analyseConnector = new ComponentLegendConnector();
                    m_analyseConnector.EditedFeature = EditedFeature.Feature1;
                    m_analyseConnector.Provider = m_analyse;
                    // The handler is attached after Provider is set, so changes raised during that
                    // setup do not reach it.
                    m_analyseConnector.LegendDescriptionChanged += AnalyseConnector_LegendDescriptionChanged;
                }

                // This also runs for null; the connector is then null and the description is
                // cleared.
                KlassifizierungDescription = GetAnalyseDescription();
            }
        }

        private ClassificationDescription GetAnalyseDescription()
        {
            // A connector that is not Ready yields null, which leaves the matrix empty until a
            // later change event.
            if (m_analyseConnector == null || !m_analyseConnector.Ready)
                return null;

            // The as-cast turns any description that is not a ClassificationDescription into null.
            return m_analyseConnector.GetLegendDescription(
                new LegendDescriptionArgs(
                    LegendDescriptionRequirements.Nominal |
                    LegendDescriptionRequirements.FeatureMapping |
                    LegendDescriptionRequirements.ClassInstances,
                    true)) as ClassificationDescription;
        }

        private void AnalyseConnector_LegendDescriptionChanged(object sender, LegendDescriptionChangedArgs e)
        {
            KlassifizierungDescription = GetAnalyseDescription();
        }
    }
}
