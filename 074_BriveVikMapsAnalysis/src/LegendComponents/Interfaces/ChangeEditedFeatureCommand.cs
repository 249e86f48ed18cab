using System;
using BriveVik.Classify;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Undo;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors;

namespace BriveVik.Maps.Analysis.LegendComponents.Interfaces
{
    /// <summary>
    /// Lets an analysis legend show one feature (colour, size, ...) of its analysis: the feature is
    /// no longer chosen automatically. Shown checked while the legend shows that feature by choice.
    /// </summary>
    public class ChangeEditedFeatureCommand : Command
    {
        public ChangeEditedFeatureCommand(AnalysisLegendComponent legende, EditedFeature editedFeature)
        {
            Legende = legende ?? throw new ArgumentNullException(nameof(legende));
            EditedFeature = editedFeature;
            Text = ComponentLegendConnector.GetLegendGenericName(editedFeature);
            // One command per feature, so the name carries the feature.
            Name = Name + "_" + editedFeature;
        }

        public AnalysisLegendComponent Legende { get; private set; }

        public EditedFeature EditedFeature { get; private set; }

        /// <summary>
        /// Gives the undo step (service of the document); may be null.
        /// </summary>
        public IServiceProvider Document { get; set; }

        private ComponentLegendConnector Connector => Legende.LegendDescriptionSource as ComponentLegendConnector;

        /// <summary>
        /// True when the legend's provider has a classified implementation without this feature, so
        /// the legend can never show it. Legends of other providers are not judged here.
        /// </summary>
        public static bool IsNeverAvailable(AnalysisLegendComponent legende, EditedFeature editedFeature)
        {
            if (!(legende?.LegendDescriptionSource is ComponentLegendConnector))
                return true;
            var kai = (legende.LegendProvider as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
            if (kai == null)
                return false;
            for (int i = 0; i < kai.Count; i++)
            {
                if (kai.GetEditedFeature(i) == editedFeature)
                    return false;
            }
            return true;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            var connector = Connector;
            Visible = connector != null;
            Enabled = connector != null && !IsNeverAvailable(Legende, EditedFeature);
            Checked = connector != null && !connector.AutoChooseEditedFeature && connector.EditedFeature == EditedFeature;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);
            var connector = Connector;
            if (connector == null)
                return;
            using (var scope = new CommandUndoScope(Document))
            {
                scope.BeginTransaction(Text);
                connector.AutoChooseEditedFeature = false;
                connector.EditedFeature = EditedFeature;
            }
        }
    }
}
