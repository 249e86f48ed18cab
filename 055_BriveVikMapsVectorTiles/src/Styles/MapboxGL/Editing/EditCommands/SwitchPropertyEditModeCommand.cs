/*
 * A command that switches a LayerToEditor to one fixed property display mode. Its id is built from
 * the mode, so each mode gets a distinct command. On update it is enabled only while an editor is
 * assigned and hidden while that editor already shows its mode. Executing sets the mode and
 * refreshes the property grid from the execution context.
 */
using System;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Common.UIServices;


namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing.EditCommands
{
    class SwitchPropertyEditModeCommand :  Command
    {
        public SwitchPropertyEditModeCommand(string text, LayerToEditor.PropertyDisplayModes switchToMode)
            : base($"{nameof(PropertyDisplayMode)}_{switchToMode}", text)
        {
            this.PropertyDisplayMode = switchToMode;
        }

        public LayerToEditor StyleSurrogate { get; set; }

        public LayerToEditor.PropertyDisplayModes PropertyDisplayMode { get; private set; }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            Enabled = (StyleSurrogate != null);
            // With no editor assigned, null differs from the mode, so the command stays visible
            // but disabled.
            Visible = (StyleSurrogate?.PropertyDisplayMode != PropertyDisplayMode);
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);

            if (StyleSurrogate != null)
            {
                StyleSurrogate.PropertyDisplayMode = PropertyDisplayMode;
            }
            // The grid is refreshed even when no editor is assigned.
            RefreshProperties(executeArgs?.ExecutionContext);
        }

        /// <summary>
        /// Looks up IPropertyGrid from the given provider and asserts it was found; without a
        /// provider or grid nothing is refreshed.
        /// </summary>
        private void RefreshProperties(IServiceProvider serviceProvider)
        {
            var pg = serviceProvider?.GetService((typeof(IPropertyGrid))) as IPropertyGrid;
            TraceHelper.Assert(pg != null);
            if (pg != null)
            {
                pg.RefreshProperties();
            }
        }
    }
}
