/*
 * Creates a self-updating CompleteReferenceView table for a geographic structure, shows it in a
 * grid and couples its first column to the structure's key. The command is only visible when
 * CompleteReferenceView.GetObereStrukturen returns at least one structure for the current one.
 * Creation runs inside an undo action, and the caption is made unique before the view is
 * registered with the document.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using C1.Win.C1FlexGrid;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
    [Category("12_Tabellen")]
    [BriveVik.Common.CommandSupport.CommandOrdinal(18)]
    internal class CommandVollstaendigeZuordnungErzeugen : GeographicStructureCommand
    {
        public CommandVollstaendigeZuordnungErzeugen(IGeographicStructure gs, EMDocument doc) : 
            base(gs, doc, Command_Resources.cmdVollstaendigeZuordnungErzeugen)
        {
            // Default caption from resources; callers may replace it before executing, and a taken
            // caption is renamed during creation.
            TableCaption = Command_Resources.cmdVollstaendigeZuordnungErzeugenTableName;
        }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.NeueTabelle;
        }

        protected override bool CalcVisible
        {
            get
            {
                if (Document == null || GeographicStructure == null)
                    return false;
                // Without at least one structure from GetObereStrukturen there is nothing to
                // build, so the command is hidden before the base check runs.
                var abfrageErgebnisStruktur = CompleteReferenceView.GetObereStrukturen(Document, GeographicStructure).FirstOrDefault();
                if (abfrageErgebnisStruktur == null)
                    return false;

                return base.CalcVisible;
            }
        }

        public string TableCaption
        { get; set; }

        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            if (GeographicStructure == null)
                return;

            if (GeographicStructure == null)
                return;

            BeginUndoAction(SolidCaption);
            try
            {
                await InsertAbfrageAsync();
            }
            finally
            {
                EndUndoAction();
            }
        }

        private async Task InsertAbfrageAsync()
        {
            // The view refers to the structure by its component name, so a structure without an
            // ILTComponent creates nothing.
            var ltc = GeographicStructure.ToLTComponent(Document);
            if (ltc == null)
                return;

            var vw = new CompleteReferenceView(Document);
            vw.ViewMode = ViewMode.Default;
            vw.ViewManager = Document.ViewManager;
            CompleteReferenceViewProperties props = new CompleteReferenceViewProperties();
            props.StructureName = ltc.Name;
            // The properties are set without rebuilding, and the view is then rebuilt once
            // explicitly so GetList returns data for this structure.
            vw.SetPropertiesNoRecreate(props);
            vw.RecreateSelfUpdatingView();
            IDataSource ds = vw.GetList();

            vw.Caption = TableCaption;
            // Same uniqueness loop as the other table commands: GetNextName is applied until no
            // existing view has the caption.
            while (Document.ViewManager.Views.FindByCaption(vw.Caption) != null)
            {
                vw.Caption = LTComponentHelper.GetNextName(vw.Caption);
            }
            await Document.CreateEMViewAsync(vw, false);
            GridControl grd = Document.CreateTableView(vw);
            if (GeographicStructure != null && ds != null && ds.Columns.Count > 0)
            {
                // Savepoint first, then the registry entry coupling the view's first column with
                // the structure key, so undo can remove the registration.
                Document.RowStateManager.AddUndoSavepoint();
                Document.RowStateManager.AddRegEntry(vw, ds.Columns[0].Name,
                    GeographicStructure.Key(),
                    false);
            }
        }
    }
}
