/*
 * First File\New command (ordinal 1), bound to Ctrl+N and shown with the NewFile image, whose
 * execution is gated by CancelExecution like every other command here.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using System.ComponentModel;

namespace BriveVik.Easymap.App.MainFormCommands.File
{
    [CommandOrdinal(1), Category("File\\New")]
    internal class FileNewCommand : MainFormCommand
    {
        public FileNewCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.FileNewCommand)
        {
        }
        protected override BriveVik.Common.UIElements.Keys DefaultShortcutKeys
        {
            get
            {
                return Keys.N | Keys.Control;
            }
        }
        protected override string GetXamlImageContent()
        {
            return Resources.NewFile;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;
            // Makes the same CloseDoc call as FileCloseCommand and creates nothing itself; the
            // main form alone decides what appears once the current document is closed.
            this.MainForm.CloseDoc();
        }
    }
}
