/*
 * Builds and shows grouped views that list multiple assignments in an aggregation structure's
 * reference data. The abstract base runs the command inside an undo action. If a view with its
 * generated name exists, that view is shown; otherwise an item-mode EMView is built whose columns
 * come from the subclass's InsertColumns, checked, sorted, named, registered and coupled to a
 * layer key for row-state handling. The subclasses differ in which assignment column is grouped as
 * key, which is counted, which key the view is coupled with, and their description.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Common.Collections;
using ExtensionMethods_Data_Common_Winforms = BriveVik.Data.Common.Winforms.ExtensionMethods;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views.Editors;

namespace BriveVik.Easymap.Aggregation.Commands
{
    internal abstract class CommandTabelleMehrfachzuordnungErzeugenBase : AggregationStructureCommand
    {
        /// <summary>
        /// Must add at least two column definitions to siRef, the grouping key first and the count
        /// second, or InsertAbfrageAsync throws.
        /// </summary>
        protected abstract void InsertColumns(IViewEditorHost host, SourceItem siRef);
        
        public CommandTabelleMehrfachzuordnungErzeugenBase(EMAggregationStructureComponent astSrc, EMDocument doc, string description)
            : base(astSrc, doc, description)
        { }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.MehrfachzuordnungenAnzeigen;
        }

        #region Overrides
        protected override bool CalcVisible
        {
            get
            {
                if (!base.CalcVisible)
                    return false;

                if (Struktur == null)
                    return false;

                if (InvariantReferenceDataSource == null)
                    return false;

                // Visible only if the base allows it, a structure is set, its reference yields an
                // invariant data source, and the reference uses multi-assignment.
                return Struktur.Reference.UseMultiAssignment;
            }
        }
        #endregion

        public string TableCaption
        { get; set; }

        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            if (Struktur == null)
                return;

            BeginUndoAction(SolidCaption);
            try
            {
                // A view created by an earlier run is found by its generated name and shown again
                // instead of building a duplicate.
                if (AbfrageExistiert)
                {
                    await ShowExistingViewAsync(commandExecuteArgs.GetParentWindow());
                    return;
                }

                await InsertAbfrageAsync();
            }
            finally
            {
                EndUndoAction();
            }
        }

        protected EMDataSourceReference EMDataSourceReference
        {
            get
            {
                return Struktur.Reference as EMDataSourceReference;
            }
        }

        protected DataSource InvariantReferenceDataSource
        {
            get
            {
                EMDataSourceReference r = EMDataSourceReference;
                if (r == null)
                    return null;
                return r.InvariantDataSource;
            }
        }

        private string GetAbfrageName()
        {
            // GetType() gives the runtime type, so each subclass, including Standorte2, gets its
            // own name per structure, and AbfrageExistiert tells their views apart.
            return String.Format("__MfzErzg_{0}_{1}", GetType().Name, Struktur.Name);
        }

        private bool AbfrageExistiert
        {
            get
            {
                if (Document == null || Struktur == null)
                    return false;

                ILTComponent ltc = Document.ViewManager.FindComponentByName(GetAbfrageName());
                return ltc != null;
            }
        }

        private async Task ShowExistingViewAsync(System.Windows.Forms.IWin32Window parentWindow)
        {
            ILTComponent ltc = Document.ViewManager.FindComponentByName(GetAbfrageName());
            if (ltc == null)
                return;
            await TabellenauswahlControlUI.ShowTableViewAsync(parentWindow, Document, ltc);
        }

        /// <summary>
        /// The first column of the view is coupled with this key; the default is the base layer's
        /// key.
        /// </summary>
        protected virtual string GetKoppelnMitKey()
        {
            return Struktur.BaseLayer.Key();
        }

        private async Task InsertAbfrageAsync()
        {
            DataSource invariantAssignmentDataSource = InvariantReferenceDataSource;
            if (invariantAssignmentDataSource == null)
                return;

            if (TableCaption == null)
            {
                // A caller-set TableCaption is kept; otherwise it is formatted from the resource
                // pattern and the data source caption.
                TableCaption = String.Format(Command_Resources.FmtTabellennameMehrfachzuordnungenIn,
                    invariantAssignmentDataSource.Caption);
            }

            EMView vw = new EMView(Document);
            vw.ViewMode = ViewMode.Item;
            IViewEditorHost host = vw.CreateViewEditorHost();
            // Set before InsertColumns assigns names, so the names given there are the ones the
            // grouped columns keep.
            if (host is EMViewEditorHost emHost)
                emHost.AlwaysUseColumnDefinitionNames = true;

            /* Erste ViewEditor-Quelle definieren */
            SourceItem si = new SourceItem(invariantAssignmentDataSource);
            si.DataSourceCaption = UITypeDescriptor.Default.GetTypeDescription(invariantAssignmentDataSource, null, new Size()).Caption;
            si.View = vw;
            host.SelectedSourceItems.Add(si);

            // The subclass defines the grouped columns against the single source item added above.
            InsertColumns(host, si);

            // UpdateAll builds the view's list, which is then read back as the DataSource whose
            // columns are checked and formatted below.
            host.UpdateAll();
            DataSource ds = (DataSource)vw.GetList();

            // The first column (key) and second column (count) are formatted below by index, so
            // fewer than two columns is rejected.
            if(ds.Columns.Count < 2)
            {
                throw new InvalidOperationException();
            }

            ds.SortColumnName = ds.Columns[0].Name;
            ds.SortDirection = ListSortDirection.Ascending;
            ds.Columns[0].SetDisplayWidth(250);
            ds.Columns[1].SetDisplayWidth(80);
            vw.Caption = TableCaption;
            // The fixed name lets AbfrageExistiert and ShowExistingViewAsync find this view on
            // later runs, while only the caption is made unique.
            vw.Name = GetAbfrageName();
            // Appends successive names via GetNextName until no existing view uses the caption, so
            // repeated runs never collide with another table's caption.
            while (Document.ViewManager.Views.FindByCaption(vw.Caption) != null)
            {
                vw.Caption = LTComponentHelper.GetNextName(vw.Caption);
            }
            await Document.CreateEMViewAsync(vw, false);
            GridControl grd = Document.CreateTableView(vw);
            if (Struktur.BaseLayer != null && ds != null && ds.Columns.Count > 0)
            {
                // The savepoint is added before the registration so that undo can restore the
                // row-state registry from before this entry.
                Document.RowStateManager.AddUndoSavepoint();
                Document.RowStateManager.AddRegEntry(vw, ds.Columns[0].Name,
                    GetKoppelnMitKey(),
                    false);
            }
        }
    }

    [Category("12a_Tabellen")]
    [BriveVik.Common.CommandSupport.CommandOrdinal(5)]
    internal class CommandTabelleMehrfachzuordnungErzeugen : CommandTabelleMehrfachzuordnungErzeugenBase
    {
        public CommandTabelleMehrfachzuordnungErzeugen(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, AggregationStructureCommand.ToCmdName(Command_Resources.Kat_Tabellen, Command_Resources.CommandTabelleMehrfachzuordnungErzeugenDesc))
        { }

        protected override void InsertColumns(IViewEditorHost host, SourceItem siRef)
        {
            DataSource invariantAssignmentDataSource = InvariantReferenceDataSource;

            // Groups by the From column and counts the To column; with the filter "[To]>1", only
            // From values with two or more To entries stay, e.g. From "A" with To "X" and "Y"
            // gives count 2.
            Column col = invariantAssignmentDataSource.Columns[EMDataSourceReference.InvariantFromColumnName];
            var colFromDef = host.AddColumnDefinition(siRef, col.Name);
            colFromDef.Name = EMDataSourceReference.InvariantFromColumnName;
            colFromDef.GroupByMode = GroupByMode.Key;

            col = invariantAssignmentDataSource.Columns[EMDataSourceReference.InvariantToColumnName];
            ColumnDefinition colToDef = host.AddColumnDefinition(siRef, col.Name);
            colToDef.Name = EMDataSourceReference.InvariantToColumnName;
            // The caption joins the Anzahl resource and the structure's entity name with a space.
            colToDef.Caption = String.Format("{0} {1}",
                Command_Resources.Anzahl,
                Struktur.GetEntityName(EntityNameArgs.ContainsKey));
            colToDef.GroupByMode = GroupByMode.Count;

            // Bedingung, um Mehrfachzuordnungen zu finden
            var condition = string.Format("[{0}]>1", EMDataSourceReference.InvariantToColumnName);
            colToDef.Filter = new[] { condition };
        }
    }

    [Category("12a_Tabellen")]
    [BriveVik.Common.CommandSupport.CommandOrdinal(6)]
    internal class CommandTabelleMehrfachzuordnungErzeugenStandorte1 : CommandTabelleMehrfachzuordnungErzeugenBase
    {
        public CommandTabelleMehrfachzuordnungErzeugenStandorte1(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, AggregationStructureCommand.ToCmdName(Command_Resources.Kat_Tabellen,
            Command_Resources.CommandTabelleMehrfachzuordnungErzeugenStandorte1Desc))
        { }

        protected override void InsertColumns(IViewEditorHost host, SourceItem siRef)
        {
            DataSource invariantAssignmentDataSource = InvariantReferenceDataSource;

            // The roles are reversed: To is the grouping key and From is counted, so the rows are
            // To values that have more than one From entry.
            Column col = invariantAssignmentDataSource.Columns[EMDataSourceReference.InvariantToColumnName];
            ColumnDefinition colToDefUm = host.AddColumnDefinition(siRef, col.Name);
            colToDefUm.Name = EMDataSourceReference.InvariantToColumnName;
            colToDefUm.GroupByMode = GroupByMode.Key;

            col = invariantAssignmentDataSource.Columns[EMDataSourceReference.InvariantFromColumnName];
            ColumnDefinition colToDef = host.AddColumnDefinition(siRef, col.Name);
            colToDef.Name = EMDataSourceReference.InvariantFromColumnName;
            // Here the entity name comes from the base layer, since the counted values are From
            // entries.
            colToDef.Caption = String.Format("{0} {1}",
                Command_Resources.Anzahl,
                Struktur.BaseLayer.GetEntityName(EntityNameArgs.ContainsKey));
            colToDef.GroupByMode = GroupByMode.Count;

            // Bedingung, um Mehrfachzuordnungen zu finden
            var condition = string.Format("[{0}]>1", EMDataSourceReference.InvariantFromColumnName);
            colToDef.Filter = new[] { condition };
        }

        /// <summary>
        /// The first column now holds To values, so the view is coupled with the structure's own
        /// key instead of its base layer's key.
        /// </summary>
        protected override string GetKoppelnMitKey()
        {
            return Struktur.Key();
        }
    }

    [Category("12a_Tabellen")]
    [BriveVik.Common.CommandSupport.CommandOrdinal(5)]
    internal class CommandTabelleMehrfachzuordnungErzeugenStandorte2 : CommandTabelleMehrfachzuordnungErzeugen
    {
        /// <summary>
        /// Reuses the columns and coupling of CommandTabelleMehrfachzuordnungErzeugen and only
        /// swaps the description; its own type name gives its views a separate generated name.
        /// </summary>
        public CommandTabelleMehrfachzuordnungErzeugenStandorte2(EMAggregationStructureComponent astSrc, EMDocument doc) :
            base(astSrc, doc)
        {
            m_cmdDescriptionOrg = AggregationStructureCommand.ToCmdName(Command_Resources.Kat_Tabellen, 
                Command_Resources.CommandTabelleMehrfachzuordnungErzeugenStandorte2Desc);
        }
    }
}
