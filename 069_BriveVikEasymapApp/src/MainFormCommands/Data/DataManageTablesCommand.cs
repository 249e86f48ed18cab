/*
 * Opens data management in one of two ways, chosen by the modifier keys held at execution time.
 * With exactly Shift+Ctrl it shows the modal table settings dialog and then refreshes the
 * document's table selection node. Otherwise it builds a ShowTabellenCommand bound to the same
 * form and runs it only if that command's update leaves it enabled.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Dialogs.TableSettings;
using BriveVik.Easymap.Controls.Tabellenauswahl;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Data
{
    [CommandOrdinal(611), Category("Data\\SecondGroup")]
    class DataManageTablesCommand : MainFormCommand
    {
        public DataManageTablesCommand(IContainer c) : base(c, MainFormCommands_Resources.DataManageTablesCommand)
        { }

        protected override string GetXamlImageContent() => Common.Resources.DatenVerwalten;

        private bool ShouldShowDialog()
        {
            // Equality demands exactly Shift and Control; adding Alt, or pressing only one of
            // them, takes the other path.
            return Control.ModifierKeys == (Keys.Shift | Keys.Control);
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (this.CancelExecution(commandExecuteArgs))
                return;

            if (ShouldShowDialog())
                this.ExecuteShowManageTablesDialog(commandExecuteArgs.GetParentWindow());
            else
                await this.ExecuteShowSteuerungsfensterDatenAsync(commandExecuteArgs.GetParentWindow());
        }

        private void ExecuteShowManageTablesDialog(IWin32Window parentWindow)
        {
            using (TableSettingsDialog frm = new TableSettingsDialog())
            {
                frm.Document = this.Document;
                frm.ShowDialog(parentWindow);
            }

            // After the dialog closes, the first Tabellenauswahl node found locally is refreshed
            // so it reflects changes made in the dialog; without one, nothing is refreshed.
            var tblAuswahl = this.Document.NodeManager.Items
                .FindByTypeLocal(typeof(Tabellenauswahl)).FirstOrDefault();

            if (tblAuswahl != null)
                ((Tabellenauswahl)tblAuswahl).DataRefresh(true);
        }

        private async Task ExecuteShowSteuerungsfensterDatenAsync(IWin32Window parentWindow)
        {

            // The helper command gets no container and borrows this command's form, with
            // SwitchVisibility turned off.
            var cmd = new MainFormCommands.Window.Steuerungsfenster.ShowTabellenCommand(null);
            cmd.Form = this.Form;
            cmd.SwitchVisibility = false;
            // Update must run first so that Enabled reflects the current state before deciding
            // whether to execute.
            cmd.Update(parentWindow);
            if (cmd.Enabled)
                await cmd.ExecuteAsync(parentWindow, false);
        }
    }
}
