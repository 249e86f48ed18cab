/*
 * Printing-group command (ordinal 64, Ctrl+P) that prints the current document through
 * EMPrintProcess, using the main form's shared PrintDocument.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Common.Utilities;
using BriveVik.Easymap.App.Printing;
using System.ComponentModel;

namespace BriveVik.Easymap.App.MainFormCommands.File
{
    [CommandOrdinal(64), Category("05 File\\Printing")]
    internal class FilePrintCommand : MainFormCommand
    {
        public FilePrintCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.FilePrintCommand)
        {
        }
        protected override BriveVik.Common.UIElements.Keys DefaultShortcutKeys
        {
            get
            {
                return Keys.P | Keys.Control;
            }
        }
        protected override string GetXamlImageContent()
        {
            return Resources.Print;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            // The flag is set on the main form before printing starts, on every run that is not
            // cancelled, so the main form sees the printer settings as changed whenever the print
            // path is entered.
            this.MainForm.PrinterSettingsChanged = true;
            EMPrintProcess.Print(Document, this.MainForm.PrintDocument);
        }
    }
}
