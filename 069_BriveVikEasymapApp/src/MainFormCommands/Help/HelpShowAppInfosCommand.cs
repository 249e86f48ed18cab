/*
 * Help-menu command (ordinal 1800) that shows an info page for the current document inside a fixed
 * tool-window wizard dialog, shown modally over the parent window taken from the execution
 * arguments.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Dialogs.AppInfo;
using BriveVik.WindowlessComponents;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Help
{
    [CommandOrdinal(1800), Category("?\\FirstGroup")]
    class HelpShowAppInfosCommand : MainFormCommand
    {
        public HelpShowAppInfosCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.HelpShowAppInfosCommand)
        {
        }
        protected override string GetXamlImageContent()
        {
            return Resources.Info;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            var dlg = new WizardDialog();
            dlg.AutoFillCaption = true;
            dlg.Title = "";
            dlg.WizardMode = WizardModes.Stop;
            dlg.FormBorderStyle = FormBorderStyle.FixedToolWindow;

            dlg.Size = new Size(200, 200);
            // The Info page is built from the current Document, so what it shows is tied to the
            // document that is active when the command runs.
            dlg.Pages.Add(new Dialogs.AppInfo.Info(Document));

            dlg.ShowDialog(commandExecuteArgs.GetParentWindow());
            // Dispose follows the modal ShowDialog call directly, so the dialog is released as
            // soon as the user closes it.
            dlg.Dispose();
        }
    }
}
