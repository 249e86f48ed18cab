/*
 * Second File\New command (ordinal 2) that asks the main form to open a new document through
 * OpenNewDoc, bound to Ctrl+Shift+N so it sits beside the Ctrl+N binding of FileNewCommand.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using System.ComponentModel;

namespace BriveVik.Easymap.App.MainFormCommands.File
{
    [CommandOrdinal(2), Category("File\\New")]
    internal class FileNewWindowCommand : MainFormCommand
    {
        public FileNewWindowCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.FileNewWindowCommand)
        {
        }
        protected override BriveVik.Common.UIElements.Keys DefaultShortcutKeys
        {
            get
            {
                // Shift is the only modifier that separates this binding from FileNewCommand's
                // Ctrl+N; dropping it would make both commands claim the same key.
                return Keys.N | Keys.Control | Keys.Shift;
            }
        }
        protected override string GetXamlImageContent()
        {
            return Resources.NewWindow;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;
            this.MainForm.OpenNewDoc();
        }
    }
}
