/*
 * File\Basic command (ordinal 11, Ctrl+S) that saves through the main form's FileSave; its ordinal
 * places it between Open (10) and Save As (12) in the File group.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App.Doc;
using System.ComponentModel;

namespace BriveVik.Easymap.App.MainFormCommands.File
{
    [CommandOrdinal(11), Category("File\\Basic")]
    internal class FileSaveCommand : MainFormCommand
    {

        public FileSaveCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.FileSaveCommand)
        {
        }
        protected override BriveVik.Common.UIElements.Keys DefaultShortcutKeys
        {
            get
            {
                return Keys.S | Keys.Control;
            }
        }
        protected override string GetXamlImageContent()
        {
            return Resources.speichern;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;
            // Which file is written, and whether the user is prompted, is decided by FileSave on
            // the main form; this command only gates the call on CancelExecution.
            this.MainForm.FileSave();
        }
    }
}
