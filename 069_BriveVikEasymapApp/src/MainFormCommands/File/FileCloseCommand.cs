/*
 * Menu command in the File\Basic group (ordinal 13) that closes the current document through the
 * main form's CloseDoc and is bound to Ctrl+W by default; when CancelExecution reports true,
 * execution returns before anything is closed.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using System.ComponentModel;

namespace BriveVik.Easymap.App.MainFormCommands.File
{
    [CommandOrdinal(13), Category("File\\Basic")]
    internal class FileCloseCommand : MainFormCommand
    {

        public FileCloseCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.FileCloseCommand)
        {
        }
        protected override BriveVik.Common.UIElements.Keys DefaultShortcutKeys
        {
            get
            {
                return Keys.W | Keys.Control;
            }
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;
            this.MainForm.CloseDoc();
        }
    }
}
