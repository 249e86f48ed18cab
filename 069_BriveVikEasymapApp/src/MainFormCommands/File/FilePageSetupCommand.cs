/*
 * Printing-group command (ordinal 60) that opens the page settings dialog through DocumentHelper,
 * passing the current document together with the active page of that document's form.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using System.ComponentModel;

namespace BriveVik.Easymap.App.MainFormCommands.File
{
    [CommandOrdinal(60), Category("05 File\\Printing")]
    internal class FilePageSetupCommand : MainFormCommand
    {
        public FilePageSetupCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.FilePageSetupCommand)
        {
        }
        protected override string GetXamlImageContent()
        {
            return Resources.SeiteEinrichten;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            // Document.Form.ActivePage is read without a null check, so when the command runs it
            // expects a document that has a form with an active page.
            DocumentHelper.ShowPageSettingsDialog(Document, Document.Form.ActivePage);
        }
    }
}
