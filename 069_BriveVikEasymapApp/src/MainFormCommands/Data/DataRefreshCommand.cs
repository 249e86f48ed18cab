/*
 * Reloads the active document's data. A WaitCursor is shown for the duration, and disposing it at
 * the end of the using block ends it even if the refresh throws.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using System.ComponentModel;

namespace BriveVik.Easymap.App.MainFormCommands.Data
{
    [CommandOrdinal(612), Category("Data\\SecondGroup")]
    class DataRefreshCommand : MainFormCommand
    {
        public DataRefreshCommand(IContainer c) : base(c, MainFormCommands_Resources.DataRefreshCommand)
        { }

        protected override string GetXamlImageContent() => Common.Resources.Refresh;

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (this.CancelExecution(commandExecuteArgs))
                return;

            using (new WaitCursor())
            {
                this.Document.DataRefresh(true);
            }
        }
    }
}
