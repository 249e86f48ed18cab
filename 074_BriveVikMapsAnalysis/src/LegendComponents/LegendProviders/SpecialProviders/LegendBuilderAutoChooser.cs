using System;
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendProviders.SpecialProviders
{
    /// <summary>
    /// Keeps a usable layout (legend builder) on an analysis legend: whenever the legend's provider,
    /// description source or description changes and the current builder cannot show the
    /// description, the first builder offered for the shown feature that can show it is set, with
    /// its defaults.
    /// </summary>
    public class LegendBuilderAutoChooser : IDisposable
    {
        private AnalysisLegendComponent m_legende;
        private ILegendDescriptionSource m_source;
        private bool m_choosing;

        /// <summary>
        /// The document the legend belongs to.
        /// </summary>
        public IServiceProvider Document { get; set; }

        public AnalysisLegendComponent AnalysisLegendComponent
        {
            get { return m_legende; }
            set
            {
                if (ReferenceEquals(m_legende, value))
                    return;
                if (m_legende != null)
                    m_legende.Changed -= Legende_Changed;
                AttachSource(null);
                m_legende = value;
                if (m_legende != null)
                {
                    m_legende.Changed += Legende_Changed;
                    AttachSource(m_legende.LegendDescriptionSource);
                    ChooseBuilder();
                }
            }
        }

        private void AttachSource(ILegendDescriptionSource source)
        {
            if (m_source != null)
                m_source.LegendDescriptionChanged -= Source_LegendDescriptionChanged;
            m_source = source;
            if (m_source != null)
                m_source.LegendDescriptionChanged += Source_LegendDescriptionChanged;
        }

        private void Legende_Changed(object sender, LTComponentChangedEventArgs e)
        {
            var propEvent = e as LTComponentPropertyChangedEventArgs;
            if (propEvent == null)
                return;
            if (propEvent.PropertyName == "LegendDescriptionSource")
            {
                AttachSource(m_legende?.LegendDescriptionSource);
                ChooseBuilder();
            }
            else if (propEvent.PropertyName == "LegendProvider")
            {
                ChooseBuilder();
            }
        }

        private void Source_LegendDescriptionChanged(object sender, LegendDescriptionChangedArgs e)
        {
            ChooseBuilder();
        }

        /// <summary>
        /// A builder the legend can use is kept; otherwise the builders offered for the shown
        /// feature are tried in their order.
        /// </summary>
        private void ChooseBuilder()
        {
            var legende = m_legende;
            if (m_choosing || legende == null || legende.IsDisposed || legende.LegendProvider == null)
                return;
            if (legende.LegendBuilder != null && legende.CanUseBuilder(legende.LegendBuilder))
                return;

            m_choosing = true;
            try
            {
                var connector = legende.LegendDescriptionSource as ComponentLegendConnector;
                var feature = connector?.EditedFeature ?? EditedFeature.None;
                foreach (Type builderType in MetaInfos.GetLegendBuilderTypes(feature))
                {
                    var builder = Activator.CreateInstance(builderType) as ILegendBuilder;
                    if (builder == null || !legende.CanUseBuilder(builder))
                        continue;
                    legende.LegendBuilder = builder;
                    legende.InitBuilderDefaults(InitDefaultsModes.Default);
                    return;
                }
            }
            finally
            {
                m_choosing = false;
            }
        }

        public void Dispose()
        {
            AnalysisLegendComponent = null;
            Document = null;
        }
    }
}
