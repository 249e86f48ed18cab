/*
 * Insert-menu command (ordinal 500, just before the new-map command at 501) that adds a new map
 * view to the current document through DocumentHelper.CreateMapView. Its image comes from
 * MainFormCommands_Resources, while the other commands here take theirs from Resources.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Insert
{
    [CommandOrdinal(500), Category("Insert\\First")]
    class InsertPageCommand : MainFormCommand
    {
        public InsertPageCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.InsertPageCommand)
        {
        }

        protected override string GetXamlImageContent()
        {
            return MainFormCommands_Resources.NeuesBlatt;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            DocumentHelper.CreateMapView(Document);
        }
    }
}
