/*
 * Base class for commands that delegate to another command built by CreateTemplate. A fresh
 * template is created on each update, on each bound-control change and on each execution. Update
 * and caption refresh copy the template's state and text and then dispose it. Execution asks the
 * map view for a derived command of the template's type and runs that command instead.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.Controls.MapView_.Commands {
    public abstract class MapViewWrappedCommand: MapViewCommand {
        protected abstract Command CreateTemplate();

        public MapViewWrappedCommand(IContainer c) : base(c, null) {}
        public MapViewWrappedCommand(IContainer c, string placeholderCaption) : base(c, placeholderCaption) {}

        protected Type GetCommandType() {
            // Returning null makes OnExecuteAsync fall back to the template's own type.
            return null;
        }

        protected virtual object[] GetConstructionArgs() {
            return null;
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs) {
            if (this.CancelExecution(commandExecuteArgs))
                return;

            Command template = this.CreateTemplate();

            if (template == null)
                return;

            if (this.MapView == null)
                throw new InvalidOperationException();

            Type commandType = GetCommandType() ?? template.GetType();
            // The map view may return the template itself or another instance; the template is
            // disposed here only in the latter case.
            ICommand inst = this.MapView.RequestDerivedCommand(commandType, template, this.GetConstructionArgs());

            if (inst != template && template != null)
                template.Dispose();

            // The resolved command is updated again and executed only if it is both enabled and
            // visible.
            inst.Update(commandExecuteArgs.ExecutionContext);

            if (!inst.Enabled || !inst.Visible)
                return;

            await inst.ExecuteAsync(commandExecuteArgs.ExecutionContext);
        }

        protected override void OnMapViewChanged() {
            base.OnMapViewChanged();

            if (this.BoundControl == null) {
                // "#Fehler" is shown as the caption while unbound or when building the template
                // throws.
                this.Text = "#Fehler";
                return;
            }

            try {
                using (Command template = this.CreateTemplate())
                    if (template != null)
                        this.Text = template.GetPrepareDisplayableText();
            } catch (Exception) {
                this.Text = "#Fehler";
            }
        }
        
        protected override void OnUpdate() {
            // The base computes the state first; the template's Visible, Enabled, CheckState and
            // text then overwrite it, or the command is disabled when CreateTemplate returns null.
            base.OnUpdate();

            using (Command template = this.CreateTemplate()) {
                if (template != null) {
                    template.Update(this.MapView);
                    this.Visible = template.Visible;
                    this.Enabled = template.Enabled;
                    this.CheckState= template.CheckState;
                    this.Text = template.GetPrepareDisplayableText();
                } else {
                    this.Enabled = false;
                }
            }
        }
    }
}
