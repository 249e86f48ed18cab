/*
 * Opens a grid table view on the invariant data source of the aggregation structure's reference.
 * When that reference is not an EMDataSourceReference, or execution is cancelled, nothing is
 * opened.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using ExtensionMethods_Data_Common_Winforms = BriveVik.Data.Common.Winforms.ExtensionMethods;

namespace BriveVik.Easymap.Aggregation.Commands
{
    internal class CommandCreateReferenztabelle : AggregationStructureCommand
    {
        public CommandCreateReferenztabelle(EMAggregationStructureComponent ast, EMDocument doc)
            : base(ast, doc, Command_Resources.CommandCreateReferenztabelleDesc)
        { }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            // A reference of any other type, or none, ends the command silently.
            EMDataSourceReference r = Struktur.Reference as EMDataSourceReference;
            if (r == null)
                return;
            GridControl grd = Document.CreateTableView(r.InvariantDataSource);
        }
    }
}
