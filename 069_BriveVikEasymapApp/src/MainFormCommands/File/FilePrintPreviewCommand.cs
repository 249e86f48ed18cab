/*
 * Printing-group command (ordinal 62, between page setup and printing) that awaits the main form's
 * asynchronous print preview. The returned task therefore completes only after
 * ShowPrintPreviewAsync does, and a cancelled execution returns before the preview is started.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace BriveVik.Easymap.App.MainFormCommands.File
{
    [CommandOrdinal(62), Category("05 File\\Printing")]
    internal class FilePrintPreviewCommand : MainFormCommand
    {
        public FilePrintPreviewCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.FilePrintPreviewCommand)
        {
        }
        protected override string GetXamlImageContent()
        {
            return Resources.PrintPreview;
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            await MainForm.ShowPrintPreviewAsync();
        }
    }
}
