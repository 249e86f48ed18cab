/*
 * Info-menu command (ordinal 2050) that starts the application's update check for the main form
 * and then records the action for telemetry under a fixed name.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App.Factories;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Info
{
    [CommandOrdinal(2050), Category("Info\\InfoExt")]
    class InfoUpdatesPruefenCommand : MainFormCommand
    {
        public InfoUpdatesPruefenCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.InfoUpdatesPruefenCommand)
        {
        }

        protected override string GetXamlImageContent()
        {
            return Resources.UpdatesPruefen;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            // The true argument is passed on every run of this menu command, and the telemetry
            // entry is written only after CheckUpdates returns, so an exception there skips the
            // log entry.
            EMApplication.CheckUpdates(MainForm, true);
            // Telemetrie
            BriveVik.Services.Telemetry.LogAction("MainForm.CheckUpdates");
        }
    }
}
