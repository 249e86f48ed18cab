/*
 * File\Basic command (ordinal 12) bound to Ctrl+Shift+S that leaves saving under a new name
 * entirely to the main form's FileSaveAs; the command itself only checks CancelExecution first.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App.Doc;
using System.ComponentModel;

namespace BriveVik.Easymap.App.MainFormCommands.File
{
    [CommandOrdinal(12), Category("File\\Basic")]
    internal class FileSaveAsCommand : MainFormCommand
    {
        public FileSaveAsCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.FileSaveAsCommand)
        {
        }
        protected override BriveVik.Common.UIElements.Keys DefaultShortcutKeys
        {
            get
            {
                // Shift is what turns FileSaveCommand's Ctrl+S into this binding; the two
                // shortcuts differ only by this modifier.
                return Keys.S | Keys.Control | Keys.Shift;
            }
        }
        protected override string GetXamlImageContent()
        {
            return Resources.speichern_unter;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;
            this.MainForm.FileSaveAs();
        }
    }
}
