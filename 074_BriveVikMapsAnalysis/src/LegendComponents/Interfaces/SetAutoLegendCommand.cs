using System;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Undo;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors;

namespace BriveVik.Maps.Analysis.LegendComponents.Interfaces
{
    /// <summary>
    /// Lets an analysis legend choose the shown feature (colour, size, ...) from its analysis again.
    /// Shown checked while the choice is automatic.
    /// </summary>
    public class SetAutoLegendCommand : Command
    {
        public SetAutoLegendCommand(AnalysisLegendComponent legende, IServiceProvider document)
            : base(nameof(SetAutoLegendCommand), "Automatisch")
        {
            Legende = legende ?? throw new ArgumentNullException(nameof(legende));
            Document = document;
        }

        public AnalysisLegendComponent Legende { get; private set; }

        /// <summary>
        /// Gives the undo step (service of the document); may be null.
        /// </summary>
        public IServiceProvider Document { get; private set; }

        private ComponentLegendConnector Connector => Legende.LegendDescriptionSource as ComponentLegendConnector;

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            var connector = Connector;
            Visible = connector != null;
            Enabled = connector != null;
            Checked = connector != null && connector.AutoChooseEditedFeature;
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
                connector.AutoChooseEditedFeature = true;
            }
        }
    }
}
