/*
 * Provides a command, visible only when extended properties are shown, that rebuilds a Grid. For a
 * LegendComponent it re-applies the legend provider inside an undo scope, and for any other grid
 * it calls Rebuild.
 */
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using ResourcesStandard = BriveVik.Common.Properties.Resources;
using Resources = BriveVik.WindowlessComponents.Special.Properties.Resources;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Commands
{
    [CommandOrdinal(20)]
    public class CommandRebuildLegend : Command
    {
        public CommandRebuildLegend(Grid gridComponent) :
            base(Resources.CommandRebuildLegend)
        {
            GridComponent = gridComponent;
        }

        public Grid GridComponent { get; private set; }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            bool showExtendedSettings = SettingsGrid.GetShowExtendedProperties();
            this.Visible = showExtendedSettings;
            // Disabled when no grid was passed in, which matches the early return in OnExecute.
            Enabled = GridComponent != null;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);

            if (GridComponent == null)
                return;

            LegendComponent legendComponent = GridComponent as LegendComponent;
            if (legendComponent != null)
            {
                var legendProvider = legendComponent.LegendProvider;
                // Clearing the provider and assigning the saved one back re-applies it, and both
                // assignments are recorded under one undo transaction named by the command's Text.
                using (var scope = new BriveVik.Common.Undo.CommandUndoScope(legendComponent))
                {
                    scope.BeginTransaction(Text);
                    legendComponent.LegendProvider = null;
                    legendComponent.LegendProvider = legendProvider;
                }
                // The LegendComponent path returns here, so Rebuild is not also called for it.
                return;
            }

            GridComponent.Rebuild();
        }

    }
}
