/*
 * Last command of the File menu (ordinal 99) that closes the whole main form; unlike
 * FileCloseCommand it has no default shortcut and calls Close on the form instead of CloseDoc.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using System.ComponentModel;

namespace BriveVik.Easymap.App.MainFormCommands.File
{
    [CommandOrdinal(99), Category("99 File\\Last")]
    internal class FileExitCommand : MainFormCommand
    {

        public FileExitCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.FileExitCommand)
        {
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;
            this.MainForm.Close();
        }
    }
}
