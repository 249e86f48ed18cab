/*
 * Grid commands for calculated columns and for saving a filter as a query.
 * CommandAddCalculatedColumn holds one CommandInsertCalculatedColumn per plug-in factory type in
 * AvailablePlugInColumns, and it rebuilds that list whenever Document is assigned. Each child
 * creates a fresh factory and lets it insert a column into the grid's data source inside one undo
 * container. CommandCreateQueryFromFilter turns the grid's filter expression into a named new view
 * with read-only copies of the visible columns and opens it as a table.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Controls.FileDialogs.UI;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.GridControl.Commands;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.GridControlCommands
{
    /// <summary>
    /// Command zeigt eine Drop-Down-Liste der im Plugin zur Verfügung gestellten CommandInsertCalculatedColumn s.
    /// </summary>
    public class CommandAddCalculatedColumn : GridControlCommand, IEMDocumentProperty, ICommandContainer
	{
		private EMDocument m_doc;
		/// <summary>
		/// Child commands built by InsertPlugInColumns and disposed with this command.
		/// </summary>
		CommandCollection items = new CommandCollection();

        public CommandAddCalculatedColumn(IContainer c) : base(c, ControlUI_GridControlUI_Resources.AddColumns)
        {
        }

        protected override void Dispose(bool disposing)
        {
            items.Dispose();
            base.Dispose(disposing);
        }

        public EMDocument Document
        {
            get
            {
                return m_doc;
            }
            set
            {
                m_doc = value;
                // Every assignment rebuilds Items. With a null document or no GridControl the
                // rebuild returns early and the old items stay. An ArgumentException from a child
                // constructor propagates out of this setter.
                InsertPlugInColumns();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CommandCollection Items
        {
            get { return items; }
        }

        protected override string GetXamlImageContent()
        {
            return BriveVik.Common.Resources.Berechnung;
        }

        public bool Disabled
        {
            get;
            set;
        }
        protected override bool CalcEnabled()
        {
            if (!base.CalcEnabled()) return false;

            // Without a document no child commands can be built, so the command stays disabled.
            return (Document != null);
        }

        protected override bool CalcVisible()
        {
            return base.CalcVisible() && !Disabled;
        }

		protected override void OnExecute(GridControl gridControl)
		{
            if (Document == null) return;
            if (gridControl == null) return;
            // The container inserts nothing itself; it passes the grid to Update on each child
            // command.
            foreach (Command command in Items)
            {
                command.Update(gridControl);
            }
        }

		private void InsertPlugInColumns()
		{
			if (Document == null) return;
			if (GridControl == null) return;

			var types = AvailablePlugInColumns.Availables;
			// Old children are disposed before Clear, because clearing only drops them from the
			// list.
			for (int i = 0; i < Items.Count; i++)
			{
				if(Items[i] is IDisposable id)
				{
					id.Dispose();
				}
			}
			Items.Clear();


			// Null types are skipped, and the key rather than the factory caption becomes the menu
			// text: key "Area" gives "Area...".
			foreach (var kvp in types)
			{
				Type type = kvp.Value;
				if (type != null)
				{
					// The constructor throws ArgumentException when the type yields no
					// ICalculatedColumnFactory.
					CommandInsertCalculatedColumn c = new CommandInsertCalculatedColumn(type, Document, GridControl);
					c.Text = kvp.Key + "...";
					Items.Add(c);					
				}
			}
		}
	}
	#region CommandCreateQueryFromFilter

	/// <summary>
	/// Erzeugt aus einem Raster mit gesetztem FilterExpression eine eigene 
	/// Tabellenvorlage. Die Annahme ist, dass der FilterExpression Fachwissen 
	/// beinhaltet, die auch für die Zukunft dienlich sein könnte.
	/// </summary>
	public class CommandCreateQueryFromFilter : GridControlCommand, IEMDocumentProperty
	{
		public CommandCreateQueryFromFilter(IContainer c) : base(c, ControlUI_GridControlUI_Resources.AbfrageFromFilter)
        {
        }

        protected override string GetXamlImageContent()
        {
            return Resources.FilterAbfrage;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Enabled only while the grid has a non-empty filter expression, because that
            // expression is what the new view keeps.
            Enabled = !string.IsNullOrEmpty(GridControl.FilterExpression);
        }

		protected override async System.Threading.Tasks.Task OnExecuteAsync(CommandExecuteArgs executeArgs)
		{
            await base.OnExecuteAsync(executeArgs);

			string filterExpr = GridControl.FilterExpression;

            IDataSource ds = GridControl.DataSource.ToIDataSource();
            ColumnCollection cc = ds.Columns;
            EMView view = new EMView(Document);

            SetNewCaption(view);
			
            IWin32Window owner = executeArgs.GetParentWindow();

            (System.Windows.Forms.DialogResult result, string folderName) = EnterFolderName.PickNewName(owner, view.Caption, ControlUI_GridControlUI_Resources.AbfrageFromFilterName);
            // On cancel the view has not yet been given a view manager, so it is disposed and
            // nothing else is undone.
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                view.Dispose();
                return;
            }

            view.Caption = folderName;

            view.ViewManager = Document.ViewManager;
            // The grid's source becomes the single source item of the new view, and the columns
            // below are added to the data source obtained from that item.
            DataSourceViewItem item = new DataSourceViewItem(new SourceItem(ds) { DataSourceCaption = ds.Caption });
            view.ViewItem = item;
            IDataSource dataSource = view.ViewItem.GetIDataSource();
            bool filterSet = true;

            // Hidden source columns are left out of the new view entirely.
            foreach (Column column in cc)
            {
				Column copyColumn = CopyColumn(column);

                // The filter expression is stored only on the first visible source column, as
                // Expr0.
                if (filterSet && !column.Hidden)
                {
                    copyColumn.ExtendedProperties["Expr0"] = filterExpr;
                    filterSet = false;
                }

                if(!column.Hidden)
                {
					dataSource.Columns.Add(copyColumn);
				}
            }

            dataSource.FilterExpression = filterExpr;
            item.FilterExpression = filterExpr;
            // The view is reset and created in the document before UpdateView rebuilds its
            // definition, and only then shown.
            view.Reset();
            await BriveVik.Easymap.App.Doc.DocumentHelper.CreateEMViewAsync(Document, view, false);
            UpdateView(view); // (1) Kopie der Quell-Columns enthält keine Zeitkonfiguration, (2) Columns müssen geöffnet sein, wenn die Where-Klausel gebildet wird.
            await TabellenauswahlControlUI.ShowTableViewAsync(owner, Document, view);
        }

        /// <summary>
        /// Besides the copy constructor, data type, type converter and type editor are assigned
        /// explicitly from the source.
        /// </summary>
        private static Column CopyColumn(Column sourceColumn)
        {
            // Die Kopie dient nur als Anzeige, ist ansonsten schreibgeschützt.
            Column destColumn = new Column(sourceColumn);
            destColumn.HasIdentity = true;
            destColumn.HasSettings = true;
            destColumn.DataType = sourceColumn.DataType;
            destColumn.TypeConverter = sourceColumn.TypeConverter;
            destColumn.TypeEditor = sourceColumn.TypeEditor;
            destColumn.ReadOnly = true;
            
            return destColumn;
        }

        /// <summary>
        /// Starts from the grid caption and asks LTComponentHelper.GetNextName for the next name
        /// until no view in the view manager has that caption; an unused caption is kept unchanged.
        /// </summary>
        private void SetNewCaption(EMView view)
        {
            view.Caption = GridControl.Caption;
            while (Document.ViewManager.Views.FindByCaption(view.Caption) != null)
            {
                view.Caption = LTComponentHelper.GetNextName(view.Caption, false);
            }
        }

        private static void UpdateView(EMView view)
		{
			// Die Abfrage ist im ViewEditor so zusammengebaut, dass man mit dem 
			// Ergebnis zufrieden sein kann.

			IViewEditorHost host = view.CreateViewEditorHost();

			// Selecting every available source item makes the relations and column definitions
			// built next cover all sources.
			host.SelectedSourceItems.AddRange(host.AvailableSourceItems);
			host.BuildRelations();
			host.BuildColumnDefinitions();
			host.UpdateAll();
		}

		public EMDocument Document { get; set; }
	}
	#endregion

	#region CommandInsertCalculatedColumn

	/// <summary>
	/// Command, die an das Icon im Kontextmenü einer Spalte gebunden ist.
	/// Ist noch mit Plugin-Spezifischen Eigenschaften verbunden. 
	/// </summary>
	class CommandInsertCalculatedColumn : GridControlCommand, IEMDocumentProperty
	{
		public CommandInsertCalculatedColumn(IContainer c) : base (c, string.Empty)
        {
        }

        protected override bool CalcEnabled()
        {
            if (!base.CalcEnabled()) return false;

            // A fresh factory is created on each evaluation, so the result follows the factory's
            // current IsAvailable and the current Document.
            ICalculatedColumnFactory factory = CreateFactoryInstance();

            bool retVal = Document != null && GridControl != null && factory != null && factory.IsAvailable;

            return retVal;
        }

        /// <summary>
		/// Constructor für dynamische Erzeugung von Commands
		/// </summary>
		public CommandInsertCalculatedColumn(System.Type factoryType, EMDocument doc, GridControl gridControl)
            : this(null)
		{
			// Document and FactoryType must be set before CreateFactoryInstance; the instance
			// created here is kept as the icon provider.
			Document = doc;
			GridControl = gridControl;
			FactoryType = factoryType;

            ICalculatedColumnFactory factory = CreateFactoryInstance();
            if (factory == null)
                throw new ArgumentException("Der angegebene Typ ist keine ICalculatedColumnFactory");

            Name = "CommandInsertCalculatedColumn." + factoryType.FullName;
            Text = factory.Caption + "...";
			m_getIconFunc = factory;
		}

		protected override IImage InternalGetIconImage(IconProviderArgs args)
		{			
			// Commands from the designer constructor have no factory instance and return no icon.
			if (m_getIconFunc != null)
			{			
				return m_getIconFunc.GetIcon(args);
			}
            return null;
		}

		public Type FactoryType { get; set; }

		private IIconProvider m_getIconFunc;

		public EMDocument Document
		{
			get;
			set;
		}



        private ICalculatedColumnFactory CreateFactoryInstance()
        {
            // Activator uses the public parameterless constructor. A type that is not an
            // ICalculatedColumnFactory gives null through the as cast, which callers turn into an
            // exception or a disabled command.
            ICalculatedColumnFactory factory = Activator.CreateInstance(FactoryType) as ICalculatedColumnFactory;
            if (factory is IEMDocumentProperty)
                ((IEMDocumentProperty)factory).Document = Document;
            return factory;
        }


		protected override void OnExecute(GridControl gridControl)
		{
            bool ok = false;

            // These returns come before the undo container is opened, so there is nothing to
            // cancel.
            if (Document == null) return;
            if (GridControl == null) return;

            IFireUpdateSupport fus = GridControl;

            // All changes made by the factory form one undo step, committed only when
            // CreateAndInsert returns true and cancelled otherwise.
            Document.UndoManager.BeginContainer(ControlUI_GridControlUI_Resources.BerechneteSpalteErstellen, null);
            try
            {
                if (fus != null)
                {
                    // FireEndUpdate sits in finally, so the end notification is sent even after an
                    // error.
                    fus.FireBeginUpdate(new BeginUpdateEventArgs(ControlUI_GridControlUI_Resources.BerechneteSpalteErstellen));
                }
                try
                {
                    IDataSource dataSource = DataSourceBase.GetDataSourceFromObject(GridControl.DataSource);
                    // Returning here still runs both finally blocks: the update ends and, with ok
                    // still false, the undo container is cancelled.
                    if (dataSource == null) return;

                    ICalculatedColumnFactory factory = CreateFactoryInstance();
                    if (factory == null)
                        throw new Exception("Das Erzeugen einer Instanz der Factory ist fehlgeschlagen.");

                    ok = factory.CreateAndInsert(dataSource);
                }
                catch (Exception ex)
                {
                    // Errors, including a failed factory instance, are shown to the user instead
                    // of propagating, and ok stays false.
                    TraceHelper.DisplayError(Document.Form.ToIWindow(), ex, ControlUI_Resources.SpalteKonnteNichtAngelegtWerden, true, true);
                }
                finally
                {
                    if (fus != null)
                    {
                        fus.FireEndUpdate(EventArgs.Empty);
                    }
                }
            }
            finally
            {
                if (ok)
                {
                    Document.UndoManager.EndContainer();
                }
                else
                {
                    Document.UndoManager.CancelContainer();
                }

            }

		}
	}
	#endregion
}
