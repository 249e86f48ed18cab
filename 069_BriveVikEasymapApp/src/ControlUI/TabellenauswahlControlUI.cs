/*
 * Docks a table-selection tree into the document window and drives it. Bind attaches the tree to
 * the document's sorted data sources and wires its events, key handling and drag start. Every
 * handler added there is removed again in Dispose. The main context menu rebuilds its items on
 * each Opening from the selected item or column. A second menu that holds only Paste pops up on a
 * right mouse-up unless the main menu has just opened. Double-click and Show Table go through
 * ShowTableViewAsync, and edits to captions, columns and formats are recorded with the document's
 * UndoManager.
 */
#region Usings

using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Data.Common.Winforms;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.App.Dialogs.TableSettings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document;
using BriveVik.Easymap.App.Factories.Extended;
using BriveVik.Easymap.App.MainFormCommands.Extras;
using BriveVik.Easymap.App.UndoItems;
using BriveVik.Easymap.App.UIDescriptors;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.Tabellenauswahl;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Services;
using BriveVik.Theming.Winforms;
using BriveVik.Undo;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Keys = System.Windows.Forms.Keys;




#endregion

namespace BriveVik.Easymap.App.ControlUI
{
	#region TabellenauswahlControlUI

	/// <summary>
	/// Beschreibung für TabellenauswahlControlUI.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class TabellenauswahlControlUI : DockingControlUI
	{
		/// <summary>
		/// Main menu; which items are visible or enabled is decided again in m_ContextMenu_Opening
		/// every time it opens.
		/// </summary>
		private TabellenauswahlContextMenu m_ContextMenu = null;
		/// <summary>
		/// Holds only m_ToolPaste2; shown by hand from m_Tabellenauswahl_MouseUp, and its Opening
		/// is canceled when the clipboard has nothing to paste.
		/// </summary>
		private EMContextMenuStrip m_ContextMenu2 = null;
		private ToolStripMenuItem m_ToolPaste2 = null;
		/// <summary>
		/// The bound tree; null before Bind and after Dispose, which is why the document event
		/// handlers check it.
		/// </summary>
		private Tabellenauswahl m_Tabellenauswahl = null;
		/// <summary>
		/// Set when the main menu opens so the MouseUp that follows does not also pop up
		/// m_ContextMenu2; that MouseUp clears it again.
		/// </summary>
		private bool _IgnoreMouseUpOnce = false;

		#region Constructor
		/// <summary>
		/// The menus must exist before InitializeComponents hooks their item events; the tree
		/// itself only arrives later through Bind.
		/// </summary>
		public TabellenauswahlControlUI()
			: base()
		{
			TraceCreation("TabellenauswahlControlUI()");
			m_ContextMenu = new TabellenauswahlContextMenu();
			m_ContextMenu2 = new EMContextMenuStrip();
			m_ToolPaste2 = new ToolStripMenuItem();
			InitializeComponents();
		}
		#endregion

		#region DockingImplementation
		/// <summary>
		/// Window types returned to the docking base class; DockingFindZone returns the same six
		/// types.
		/// </summary>
		public override Type[] DockingFindWindow
		{
			get
			{
				return new Type[] {
					typeof( LayerAuswahl ),
					typeof( InhaltExplorer ),
					typeof( MapObjectToolbox ),
					typeof( AnalysenExplorer ),
					typeof( Tabellenauswahl ),
					typeof( ScaleExplorer ),
										};
			}
		}

		public override Type[] DockingFindZone
		{
			get
			{
				return new Type[] {
					typeof( LayerAuswahl ),
					typeof( InhaltExplorer ),
					typeof( MapObjectToolbox ),
					typeof( AnalysenExplorer ),
					typeof( Tabellenauswahl ),
					typeof( ScaleExplorer )
										};
			}
		}

		/// <summary>
		/// Auto-hidden-over and floating-over states are left out of the zone search.
		/// </summary>
		public override Crownwood.DotNetMagic.Docking.State[] DockingFindZoneExcludeStates
		{
			get
			{
				return new Crownwood.DotNetMagic.Docking.State[] {
					Crownwood.DotNetMagic.Docking.State.AutoOver,
					Crownwood.DotNetMagic.Docking.State.FloatingOver
				};
			}
		}

		/// <summary>
		/// Starts docked at the top and, per DockingAutoHiddenDefault, not auto-hidden.
		/// </summary>
		public override Crownwood.DotNetMagic.Docking.State DockingState
		{
			get
			{
				return Crownwood.DotNetMagic.Docking.State.DockTop;
			}
		}

		public override bool DockingAutoHiddenDefault
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region IMPLEMENTATION

		private void InitializeComponents()
		{
			// Events registrieren
			m_ContextMenu.toolShowTableWindow.Click += new EventHandler( m_Tabellenauswahl_NodeDoubleClick );
			// Show Table shares the double-click handler, so both open tables the same way.
			m_ContextMenu.toolRename.Click += new EventHandler( toolRename_Click );
			m_ContextMenu.toolProperties.Click += new EventHandler( toolProperties_Click );
			m_ContextMenu.toolPropertiesView.Click += new EventHandler( toolPropertiesView_Click );
			m_ContextMenu.toolDelete.Click += new EventHandler( toolDelete_Click );
			m_ContextMenu.toolRefreshData.Click += new EventHandler( toolRefreshData_Click );
			m_ContextMenu.toolSetPrimaryKey.Click += new EventHandler( toolSetPrimaryKey_Click );
			m_ContextMenu.toolConvertImport.Click += new EventHandler( toolConvertImport_Click );
			m_ContextMenu.toolConvertLink.Click += new EventHandler( toolConvertLink_Click );
			m_ContextMenu.toolCopy.Click += new EventHandler( toolCopy_Click );
			m_ContextMenu.toolPaste.Click += new EventHandler( toolPaste_Click );
			m_ContextMenu.toolAddColumn.Click += new EventHandler( toolAddColumn_Click );
			m_ContextMenu.toolDeleteColumn.Click += new EventHandler( toolDeleteColumn_Click );
			m_ContextMenu.toolRenameColumn.Click += new EventHandler( ToolRenameColumn_Click );
			m_ContextMenu.toolColumnFormat.Click += new EventHandler( ToolColumnFormat_Click );
			m_ContextMenu.toolDeleteColumn2.Click += new EventHandler( toolDeleteColumn2_Click );
			m_ContextMenu.Opening += new CancelEventHandler( m_ContextMenu_Opening );
			m_ContextMenu2.Opening += new CancelEventHandler( m_ContextMenu2_Opening );
			// Paste separat erzeugen weil die Position von Paste im ContextMenu variabel ist
			m_ToolPaste2.Text = m_ContextMenu.toolPaste.Text;
			m_ToolPaste2.ToolTipText = m_ContextMenu.toolPaste.ToolTipText;
			m_ToolPaste2.Image = m_ContextMenu.toolPaste.Image;
			m_ToolPaste2.Click += new EventHandler( toolPaste_Click );
			m_ContextMenu2.Items.Add( m_ToolPaste2 );
		}

		#region Properties

		public override void Bind( ILTComponent o )
		{
			base.Bind( o );
			// Hard cast: a component of another type throws InvalidCastException, while null
			// passes and skips all wiring below.
			m_Tabellenauswahl = ( Tabellenauswahl ) o;
			if ( m_Tabellenauswahl != null )
			{
				// The descriptor is set before DataSources because SortedDataSources takes it to
				// order the list.
				m_Tabellenauswahl.Descriptor = TableUIDescriptor.Default;
				m_Tabellenauswahl.DataSources =
					Document.DataSources.SortedDataSources( m_Tabellenauswahl.Descriptor );
				m_Tabellenauswahl.NewImport += new EventHandler( m_Tabellenauswahl_NewImport );
				m_Tabellenauswahl.NewLink += new EventHandler( m_Tabellenauswahl_NewLink );
				m_Tabellenauswahl.NewQuery += new EventHandler( m_Tabellenauswahl_NewQuery );
				m_Tabellenauswahl.NodeDoubleClick += new EventHandler( m_Tabellenauswahl_NodeDoubleClick );
				m_Tabellenauswahl.NodeDelete += new EventHandler( m_Tabellenauswahl_NodeDelete );
				m_Tabellenauswahl.Tree.MouseUp += new MouseEventHandler( m_Tabellenauswahl_MouseUp );
				m_Tabellenauswahl.Tree.NodeDrag += new Crownwood.DotNetMagic.Controls.StartDragEventHandler( m_Tabellenauswahl_NodeDrag );
				// The main menu is attached as the tree's ContextMenuStrip, so WinForms opens it
				// on right-click; m_ContextMenu2 has no such link.
				m_Tabellenauswahl.ContextMenuStrip = m_ContextMenu;
				m_Tabellenauswahl.Refreshing += new EventHandler( m_Tabellenauswahl_Refreshing );
				m_Tabellenauswahl.DataCatalogLinkClicked += new EventHandler( Tabellenauswahl_DataCatalogLinkClicked );
				m_Tabellenauswahl.ShowLinkDataCatalog = true;
				m_Tabellenauswahl.ShowColumns = true;
				m_Tabellenauswahl.Tree.KeyDown += new KeyEventHandler( m_Tabellenauswahl_KeyDown );

				// Vorsicht: Datenbeschreibung geladen wird u.U. nicht ausgelöst!
				// dies geschieht z.B. bei Dateneingabe durch den Benutzer direkt via Tabelle oder Carte
				// hierfür gibt es ein eigenes Event doc.DataManager.DataSourceChanged, das wird
				// sofort nach der Ändung ausgelöst und kann daher auch im Runmode bereits verwendet werden.
				Document.Changed += new EventHandler( Document_ModifiedSet );
				// Keep this list in step with the removals in Dispose when adding events.
				Document.DataManager.DataSourceChanged += new EventHandler<LTComponentChangedEventArgs>( DataManager_DataSourceChanged );
			}
		}

		#endregion

		#region Theming

		public override void ApplyControlUIColorScheme( ApplyColorSchemeArgs args )
		{
			// A theme change can reach a disposed panel, and the menus are null after Dispose.
			if ( IsDisposed )
			{
				return;
			}
			base.ApplyControlUIColorScheme( args );
			// The menus are themed separately alongside the base control.
			AmbientColorTheming.ApplyColorScheme( m_ContextMenu, args );
			AmbientColorTheming.ApplyColorScheme( m_ContextMenu2, args );
		}

		#endregion

		#region EventHandling

		/// <summary>
		/// Changes made directly in a table or map raise this event, and the tree refreshes itself
		/// with the same argument as for Document.Changed.
		/// </summary>
		private void DataManager_DataSourceChanged( object sender, LTComponentChangedEventArgs e )
		{
			if ( m_Tabellenauswahl != null )
			{
				m_Tabellenauswahl.DataRefresh( true );
			}
		}

		private void Document_ModifiedSet( object sender, EventArgs e )
		{
			if ( m_Tabellenauswahl != null )
			{
				m_Tabellenauswahl.DataRefresh( true );
			}
		}

		/// <summary>
		/// The tree's own Refreshing request is passed on as a refresh of the whole document.
		/// </summary>
		private void m_Tabellenauswahl_Refreshing( object sender, EventArgs e )
		{
			Document.DataRefresh( true );
		}

		private void m_ContextMenu_Opening( object sender, CancelEventArgs e )
		{
			ILTComponent source = m_Tabellenauswahl.SelectedItem;
			Tuple<ILTComponent, Column> column = m_Tabellenauswahl.SelectedColumn;
			// With neither a table nor a column node selected, nothing would apply, so the menu is
			// not shown.
			if ( source == null && column == null )
			{
				e.Cancel = true;
				return;
			}

			bool isDataSource = source is EMDataSource;
			bool isDataSourceLike = isDataSource || source is EMView;
			bool supportsEditCommand = source is IEMEditCommand;

			// Data sources get key, refresh, column and property items; EMView and EMDataSource
			// together also get delete and rename.
			m_ContextMenu.toolSetPrimaryKey.Visible = isDataSource;
			m_ContextMenu.toolRefreshData.Visible = isDataSource;
			m_ContextMenu.toolStripSeparator2.Visible = isDataSource;
			// Both convert items start hidden; for a data source exactly one of them is made
			// visible below.
			m_ContextMenu.toolConvertLink.Visible = false;
			m_ContextMenu.toolConvertImport.Visible = false;
			m_ContextMenu.toolAddColumn.Visible = isDataSource;
			m_ContextMenu.toolDeleteColumn.Visible = isDataSource;
			m_ContextMenu.toolProperties.Visible = isDataSource;
			m_ContextMenu.toolPropertiesView.Visible = supportsEditCommand;
			// Available is read rather than Visible because Visible reports false while the menu
			// itself is not yet shown.
			m_ContextMenu.toolStripSeparator1.Visible = ( m_ContextMenu.toolProperties.Available || m_ContextMenu.toolPropertiesView.Available );
			m_ContextMenu.toolDelete.Visible = isDataSourceLike;
			m_ContextMenu.toolRename.Visible = isDataSourceLike;
			m_ContextMenu.toolCopy.Visible = IsCopyEnabled();
			m_ContextMenu.toolStripSeparator3.Visible = isDataSourceLike;

			if ( isDataSource )
			{
				EMDataSource ds = ( EMDataSource ) source;
				bool serializationSupported = ds.DataProvider != null && ds.DataProvider.CanSerialize;
				bool isImport = !ds.PersistData;
				// Example: PersistData false with a serializable provider shows Convert Import
				// enabled and Refresh enabled; PersistData true shows Convert Link, enabled only
				// if serializable, and Refresh is disabled.
				m_ContextMenu.toolRefreshData.Enabled = serializationSupported && isImport;
				m_ContextMenu.toolConvertImport.Enabled = isImport;
				m_ContextMenu.toolConvertLink.Enabled = !isImport && serializationSupported;
				m_ContextMenu.toolConvertLink.Visible = !isImport;
				m_ContextMenu.toolConvertImport.Visible = isImport;
				// A primary key can be set only while none is defined, that is null or zero
				// length.
				m_ContextMenu.toolSetPrimaryKey.Enabled =
					ds.PrimaryKey == null ||
					ds.PrimaryKey.Length == 0;
				if ( WinformsPropertyPageEditorHelper.GetWinformsPropertyPageEditor( ds ) == null )
					m_ContextMenu.toolProperties.Visible = false;
			}
			// Computed again because toolProperties may have been hidden just above when no
			// property page editor exists.
			m_ContextMenu.toolStripSeparator1.Visible = ( m_ContextMenu.toolProperties.Available || m_ContextMenu.toolPropertiesView.Available );

			if ( supportsEditCommand )
			{
				IEMEditCommand cmd = ( IEMEditCommand ) source;
				// The edit command is created here only to read its text and image and is disposed
				// at once; toolPropertiesView_Click creates a new one to run.
				using ( XamlCommand commandEdit = cmd.CreateEditCommand( Document ) )
				{
					m_ContextMenu.toolPropertiesView.Text = commandEdit.GetToolItemText();
					m_ContextMenu.toolPropertiesView.XamlImageDefinition = commandEdit.XamlImageContent;
				}
			}

			// Only sources implementing IAllowDelete change the delete item's Enabled state here.
			if ( source is IAllowDelete )
			{
				m_ContextMenu.toolDelete.Enabled = ( ( IAllowDelete ) source ).CanDelete;
			}

			var pasteEnabled = IsPasteEnabled();
			// Paste needs pasteable clipboard content and a selected item; a column selection
			// alone is not enough.
			m_ContextMenu.toolPaste.Enabled = pasteEnabled && source != null;
			m_ContextMenu.toolPaste.Visible = pasteEnabled && source != null;

			m_ContextMenu.toolShowTableWindow.Visible = source != null;
			m_ContextMenu.toolRenameColumn.Visible = column != null;
			m_ContextMenu.toolColumnFormat.Visible = column != null;
			// Deleting a column from its node is offered only when the column belongs to an
			// EMDataSource.
			m_ContextMenu.toolDeleteColumn2.Visible = column != null && column.Item1 is EMDataSource;
			m_ContextMenu.toolStripSeparatorDelete.Visible = column != null && column.Item1 is EMDataSource;

			m_ContextMenu.toolColumnFormat.Enabled = 
				FormatSettingsProvider.Current.CanDisplaySettingsDialog( column?.Item2.TypeConverter as IFormatSetting );

			_IgnoreMouseUpOnce = true; //ExtendedHtmlLabel MouseUp via ContextMenu
		}

		/// <summary>
		/// Used by both menus and by Ctrl+V; accepts clipboard content that TableSettingsHelper can
		/// paste as an EMDataSource or as an EMView.
		/// </summary>
		private bool IsPasteEnabled()
		{
			try
			{
				var dataObj = System.Windows.Forms.Clipboard.GetDataObject();
				return dataObj != null && ( TableSettingsHelper.CanPasteEMDataSource( Document, dataObj ) || TableSettingsHelper.CanPasteEMView( Document, dataObj ) );
			}
			catch ( Exception ex )
			{
				// Clipboard access can throw, for example while another process holds it; the
				// error is reported and treated as nothing to paste.
				TraceHelper.TraceAndReportError( ex );
				return false;
			}
		}

		/// <summary>
		/// True only for a selected EMDataSource or EMView; with only a column selected, source is
		/// null and fails both type checks.
		/// </summary>
		private bool IsCopyEnabled()
		{
			ILTComponent source = m_Tabellenauswahl.SelectedItem;
			Tuple<ILTComponent, Column> column = m_Tabellenauswahl.SelectedColumn;
			if ( source == null && column == null )
			{
				return false;
			}

			bool isDataSource = source is EMDataSource;
			return ( isDataSource || source is EMView );
		}

		private void m_Tabellenauswahl_MouseUp( object sender, MouseEventArgs e )
		{
			// Swallows the MouseUp that belongs to the main menu's own right-click.
			if ( _IgnoreMouseUpOnce )
			{
				_IgnoreMouseUpOnce = false;
				return;
			}
			if ( e.Button != MouseButtons.Right )
			{
				return;
			}
			// Opens at the mouse position in tree coordinates; the Opening handler may still
			// cancel it.
			m_ContextMenu2.Show( m_Tabellenauswahl.Tree, new Point( e.X, e.Y ) );
		}

		private void m_ContextMenu2_Opening( object sender, CancelEventArgs e )
		{
			// With nothing pasteable, a right-click shows no menu at all.
			e.Cancel = !IsPasteEnabled();
		}

		/// <summary>
		/// Shared by double-click and the Show Table menu item.
		/// </summary>
		private async void m_Tabellenauswahl_NodeDoubleClick( object sender, EventArgs e )
		{
			ILTComponent comp = m_Tabellenauswahl.SelectedItem;
			await ShowTableViewAsync( m_Tabellenauswahl, Document, comp );
		}

		/// <summary>
		/// For an Analysis the commands come from its AnalyseLayer; otherwise from the component
		/// itself, or null if it has none.
		/// </summary>
		private static ICommandSupport GetAsCommandSupport( ILTComponent c )
		{
			Analysis analysis = c as Analysis;
			if ( analysis != null )
			{
				return analysis.AnalyseLayer;
			}
			return c as ICommandSupport;
		}

		/// <summary>
		/// Tries in order: the layer-table command, the result-table command, an already open grid
		/// for the component, and finally a new view. A null source does nothing, and a null doc
		/// throws.
		/// </summary>
		public static async Task ShowTableViewAsync( IWin32Window wndParent, Doc.EMDocument doc, ILTComponent source )
		{
			if ( doc is null )
				throw new ArgumentNullException( nameof( doc ) );

			ILTComponent comp = source;
			if ( comp == null )
			{
				return;
			}

			ICommandSupport supportsAnalysis = GetAsCommandSupport( comp );
			if ( supportsAnalysis?.Commands != null )
			{
				Command cmdLayerTable = supportsAnalysis.Commands[ SpecialCommands.CommandOpenGeographicLayerTable.CommandName ];
				if ( cmdLayerTable != null )
				{
					// Update refreshes Visible and Enabled before they are read; a command that
					// exists but is hidden or disabled falls through to the next option.
					cmdLayerTable.Update( null );
					if ( cmdLayerTable.Visible && cmdLayerTable.Enabled )
					{
						await cmdLayerTable.ExecuteAsync( wndParent );
						return;
					}
				}

				Command cmdResultTable = supportsAnalysis.Commands[ CommonCommands.Analysen.CommandShowResultTable.CommandName ];
				if ( cmdResultTable != null )
				{
					cmdResultTable.Update( null );
					if ( cmdResultTable.Visible && cmdResultTable.Enabled )
					{
						await cmdResultTable.ExecuteAsync( wndParent );
						return;
					}
				}
			}
			
			// Bound components are filtered down to the first GridControl whose DataSource is this
			// same component.
			ILTComponent[] gridViews = doc.FindBoundComponents( comp, null, typeof( GridControl ) );
			GridControl grid = null;
			if ( gridViews != null && gridViews.Length > 0 )
			{
				foreach ( ILTComponent c in gridViews )
				{
					if ( c is GridControl && ( ( GridControl ) c ).DataSource == comp )
					{
						grid = ( GridControl ) c;
						break;
					}
				}
			}
			if ( grid != null )
			{
				doc.Form.ActivateComponent( grid );
			}
			else
			{
				await CreateViewAsync( doc, comp );
			}
		}

		/// <summary>
		/// Picks the document's view factory by the component's type, checked in this order, so a
		/// type matching several branches takes the first. Analysis layers and EMView return null
		/// even though a view is created; unknown types create nothing.
		/// </summary>
		private static async Task<ILTComponent> CreateViewAsync( Doc.EMDocument doc, ILTComponent source )
		{
			if ( source is EMDataSource )
			{
				return doc.CreateTableView( source );
			}
			else if ( source is EMDependentDataSource )
			{
				return doc.CreateTableView( source );
			}
			else if ( source is EMAggregatedDataSource )
			{
				return doc.CreateTableView( source );
			}
			else if ( source is IAnalysisLayer )
			{
				await doc.CreateAnalysisTableViewAsync( ( ( IAnalysisLayer ) source ).Analysis );
				return null;
			}
			else if ( source is GeographicLayer )
			{
				return doc.CreateLayerTableView( ( GeographicLayer ) source );
			}
			else if ( source is IGeographicStructure )
			{
				return doc.CreateStructureTableView( ( IGeographicStructure ) source );
			}
			else if ( source is EMView )
			{
				doc.CreateTableView( ( ILTComponent ) source );
				return null;
			}
			else
			{
				return null;
			}
		}

		private async void m_Tabellenauswahl_NewQuery( object sender, EventArgs e )
		{
			await Document.CreateEMViewAsync( Document.Form );
		}

		private async void m_Tabellenauswahl_NewLink( object sender, EventArgs e )
		{
			// Link and import run the same wizard and differ only in the link flag.
			await Document.RunImportWizardAsync(
				new DocumentHelper.ShowImportWizardArgs(
					Document.Form,
					Document, link: true ) );
		}

		private async void m_Tabellenauswahl_NewImport( object sender, EventArgs e )
		{
			await Document.RunImportWizardAsync(
				new DocumentHelper.ShowImportWizardArgs(
					Document.Form,
					Document, link: false ) );
		}

		private void toolRename_Click( object sender, EventArgs e )
		{
			if ( m_Tabellenauswahl.SelectedItem == null )
			{
				return;
			}
			SaveItemDialog dlg = new SaveItemDialog( Document, m_Tabellenauswahl.SelectedItem );
			dlg.Text = m_ContextMenu.toolRename.Text;
			// The dialog must not write the caption itself because Rename chooses how to apply it
			// by type.
			dlg.UpdateSelectedItem = false; // do this manually
			if ( dlg.ShowDialog( m_Tabellenauswahl ) == DialogResult.OK )
			{
				Rename( dlg.SelectedItem, dlg.NewCaption );
			}
		}

		/// <summary>
		/// Data sources and views are renamed through TableSettingsHelper. Any other component gets
		/// its caption and document recaption grouped in one undo container, and finally keeps that
		/// container closed even when a step throws. The tree node's caption is then rebuilt from
		/// the descriptor in every branch.
		/// </summary>
		private void Rename( ILTComponent c, string newCaption )
		{
			if ( c is EMDataSource )
			{
				// Tabellennamen über InfoId handeln
				TableSettingsHelper.RenameEMDataSource( Document, ( EMDataSource ) c, newCaption );
				m_Tabellenauswahl.SelectedItem.Caption = m_Tabellenauswahl.Descriptor.GetTypeDescription( c, null, new BriveVik.Drawing.Size(), false ).Caption;
				return;
			}
			if ( c is EMView )
			{
				// Tabellennamen über InfoId handeln
				TableSettingsHelper.RenameEMView( Document, ( EMView ) c, newCaption );
				m_Tabellenauswahl.SelectedItem.Caption = m_Tabellenauswahl.Descriptor.GetTypeDescription( c, null, new BriveVik.Drawing.Size(), false ).Caption;
				return;
			}
			Document.UndoManager.BeginContainer( string.Format( Properties.Resources.UndoTextDatasourceChanged, c.Caption ) );
			try
			{
				c.Caption = newCaption;
				Document.RecaptionDataSource( c, newCaption );
				m_Tabellenauswahl.SelectedItem.Caption = m_Tabellenauswahl.Descriptor.GetTypeDescription( c, null, new BriveVik.Drawing.Size(), false ).Caption;
			}
			finally
			{
				Document.UndoManager.EndContainer();
			}
		}

		private async void toolProperties_Click( object sender, EventArgs e )
		{
			ILTComponent c = m_Tabellenauswahl.SelectedItem;
			if ( c == null )
				return;
			await Document.DoEditPropertiesAsync( c );
		}

		private async void toolPropertiesView_Click( object sender, EventArgs e )
		{
			ILTComponent c = m_Tabellenauswahl.SelectedItem;
			if ( c == null )
				return;

			IEMEditCommand supportsEditCommand = c as IEMEditCommand;
			if ( supportsEditCommand != null )
			{
				using ( XamlCommand cmd = supportsEditCommand.CreateEditCommand( Document ) )
				{
					await cmd.ExecuteAsync( m_Tabellenauswahl );
				}
			}
		}

		private void toolDelete_Click( object sender, EventArgs e )
		{
			ILTComponent comp = m_Tabellenauswahl.SelectedItem;
			if ( comp == null )
			{
				return;
			}
			// Deletion goes ahead only when CanDeleteComponent returns true; tree delete requests
			// come through here too.
			if ( !Document.CanDeleteComponent( comp, Document_Resources.DasElement ) )
			{
				return;
			}
			Document.DeleteComponent( comp );
		}

		private void toolSetPrimaryKey_Click( object sender, EventArgs e )
		{
			// Hard cast is tied to the menu, which shows this item only for EMDataSource
			// selections.
			DocumentHelper.EMDataSourceSetPrimaryKey( m_Tabellenauswahl, Document, ( EMDataSource ) m_Tabellenauswahl.SelectedItem );
		}

		private void toolRefreshData_Click( object sender, EventArgs e )
		{
			using ( new WaitCursor() )
			{
				// The refresh helper takes a list, here holding just the selected data source.
				List<DataSource> ds = new List<DataSource>();
				ds.Add( ( EMDataSource ) m_Tabellenauswahl.SelectedItem );
				DocumentHelper.RefreshEMDataSources( m_Tabellenauswahl, Document, ds );
			}
		}

		private void toolConvertLink_Click( object sender, EventArgs e )
		{
			using ( new WaitCursor() )
			{
				// Both convert items call the same helper with the selected data source.
				DocumentHelper.EMDataSourceConvert( m_Tabellenauswahl, Document, ( EMDataSource ) m_Tabellenauswahl.SelectedItem );
			}
		}

		private void toolConvertImport_Click( object sender, EventArgs e )
		{
			using ( new WaitCursor() )
			{
				DocumentHelper.EMDataSourceConvert( m_Tabellenauswahl, Document, ( EMDataSource ) m_Tabellenauswahl.SelectedItem );
			}
		}

		private void m_Tabellenauswahl_NodeDelete( object sender, EventArgs e )
		{
			toolDelete_Click( sender, e );
		}

		private async void Tabellenauswahl_DataCatalogLinkClicked( object sender, EventArgs e )
		{
			try
			{
				var cmd = new ExtrasInstallMaps( null )
				{
					DefaultPage = ExtrasInstallMaps.enumDefaultPage.pageData
				};
				await cmd.ExecuteAsync( Document.Form );
			}
			catch ( Exception ex )
			{
				TraceHelper.DisplayError( Document.Form.ToIWindow(), ex );
			}
		}

		#endregion

		#region overrides

		/// <summary>
		/// Undoes everything Bind wired and detaches the menu before disposing the menus, whatever
		/// the disposing flag is. Fields are nulled so that late document events find
		/// m_Tabellenauswahl null.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( m_Tabellenauswahl != null )
			{
				m_Tabellenauswahl.DataSources = null;
				m_Tabellenauswahl.Descriptor = null;
				m_Tabellenauswahl.NewImport -= new EventHandler( m_Tabellenauswahl_NewImport );
				m_Tabellenauswahl.NewLink -= new EventHandler( m_Tabellenauswahl_NewLink );
				m_Tabellenauswahl.NewQuery -= new EventHandler( m_Tabellenauswahl_NewQuery );
				m_Tabellenauswahl.NodeDoubleClick -= new EventHandler( m_Tabellenauswahl_NodeDoubleClick );
				m_Tabellenauswahl.NodeDelete -= new EventHandler( m_Tabellenauswahl_NodeDelete );
				m_Tabellenauswahl.Tree.MouseUp -= new MouseEventHandler( m_Tabellenauswahl_MouseUp );
				m_Tabellenauswahl.Tree.NodeDrag -= new Crownwood.DotNetMagic.Controls.StartDragEventHandler( m_Tabellenauswahl_NodeDrag );
				m_Tabellenauswahl.Refreshing -= new EventHandler( m_Tabellenauswahl_Refreshing );
				m_Tabellenauswahl.DataCatalogLinkClicked -= new EventHandler( Tabellenauswahl_DataCatalogLinkClicked );
				m_Tabellenauswahl.Tree.KeyDown -= new KeyEventHandler( m_Tabellenauswahl_KeyDown );
				m_Tabellenauswahl.ContextMenuStrip = null;
			}
			m_Tabellenauswahl = null;
			if ( Document != null )
			{
				Document.Changed -= new EventHandler( Document_ModifiedSet );
				Document.DataManager.DataSourceChanged -= new EventHandler<LTComponentChangedEventArgs>( DataManager_DataSourceChanged );
			}
			if ( m_ContextMenu != null )
			{
				m_ContextMenu.Dispose();
			}
			m_ContextMenu = null;
			if ( m_ContextMenu2 != null )
			{
				m_ContextMenu2.Dispose();
			}
			m_ContextMenu2 = null;
			if ( m_ToolPaste2 != null )
			{
				m_ToolPaste2.Dispose();
			}
			m_ToolPaste2 = null;
			base.Dispose( disposing );
		}

		protected override void DeleteControl()
		{
			base.DeleteControl();
			// Records in the document properties that the data view is closed; UndeleteControl
			// sets it back.
			Document.DocumentProperties.DataViewClosed = true;
		}

		protected override void UndeleteControl()
		{
			base.UndeleteControl();
			Document.DocumentProperties.DataViewClosed = false;
		}
		#endregion

		#region Copy & Paste

		private void toolPaste_Click( object sender, EventArgs e )
		{
			// Pastes through the EMDataSource helper, then refreshes the tree with false under a
			// wait cursor.
			TableSettingsHelper.PasteEMDataSource(
				Document, Clipboard.GetDataObject() );
			using ( new WaitCursor() )
				m_Tabellenauswahl.DataRefresh( false );
		}

		private void toolCopy_Click( object sender, EventArgs e )
		{
			ILTComponent source = m_Tabellenauswahl.SelectedItem;
			if ( source == null )
			{
				return;
			}
			if ( source is EMView )
			{
				// Each type is copied through its own helper as a one-element array.
				TableSettingsHelper.CopyEMView( Document, ( EMView[] ) new EMView[] { ( EMView ) source } );
			}
			if ( source is EMDataSource )
			{
				TableSettingsHelper.CopyEMDataSource( Document, ( EMDataSource[] ) new EMDataSource[] { ( EMDataSource ) source } );
			}
		}

		private void m_Tabellenauswahl_KeyDown( object sender, KeyEventArgs e )
		{
			// KeyData is compared exactly, so Ctrl+Shift+C does not match Ctrl+C; each shortcut
			// also needs the same check as its menu item.
			if ( e.KeyData == ( Keys.Control | Keys.C ) && IsCopyEnabled() )
			{
				toolCopy_Click( sender, e );
			}
			if ( e.KeyData == ( Keys.Control | Keys.V ) && IsPasteEnabled() )
			{
				toolPaste_Click( sender, e );
			}
		}

		#endregion

		private void toolAddColumn_Click( object sender, EventArgs e )
		{
			AddColumnDialog dlg = new AddColumnDialog();
			// Hard cast, valid only for a selected data source; the dialog's result is not used
			// here.
			dlg.DataSource = ( EMDataSource ) m_Tabellenauswahl.SelectedItem;
			dlg.ShowDialog( m_Tabellenauswahl );
		}

		private void toolDeleteColumn_Click( object sender, EventArgs e )
		{
			RemoveColumnDialog dlg = new RemoveColumnDialog();
			dlg.DataSource = ( EMDataSource ) m_Tabellenauswahl.SelectedItem;
			// The chosen column is deleted only on OK.
			if ( dlg.ShowDialog( m_Tabellenauswahl ) == DialogResult.OK )
			{
				DeleteColumn( dlg.DataSource, dlg.SelectedColumn );
			}
		}

		private void toolDeleteColumn2_Click( object sender, EventArgs e )
		{
			var res = m_Tabellenauswahl.SelectedColumn;
			if ( res == null )
				return;
			var ds = res.Item1.ToDataSource();
			var col = res.Item2;
			if ( ds == null || col == null )
				return;
			// The owner is cast with as, so a data source that is not an EMDataSource becomes null
			// and DeleteColumn returns.
			DeleteColumn( ds as EMDataSource, col );
		}

		/// <summary>
		/// Calculated columns are removed through their editor, which is disposed afterwards. Any
		/// other column is marked Deleted inside a batch update, and an undo entry plus telemetry
		/// is recorded. EndBatchUpdate sits in finally so the batch always closes.
		/// </summary>
		private void DeleteColumn( EMDataSource dataSource, Column column )
		{
			if ( dataSource == null || column == null )
				return;

			ICalculatedColumnEditor editor = column as ICalculatedColumnEditor;
			if ( editor != null )
			{
				var ccb = editor.GetCalculatedColumnEditor() as CalculatedColumnEditorBase;
				ccb.Delete();
				ccb.Dispose();
				return;
			}

			dataSource.BeginBatchUpdate();
			try
			{
				column.Deleted = true;
				dataSource.DataManager.Document.UndoManager.AddUndo( Dialogs_Resources.UndoDeleteColumn, new DeleteEMColumnUndo( dataSource, column.Name ) );
				Telemetry.LogAction( "RemoveColumn" );
			}
			finally
			{
				dataSource.EndBatchUpdate();
			}
		}

		private void ToolColumnFormat_Click( object sender, EventArgs e )
		{
			var res = m_Tabellenauswahl.SelectedColumn;
			if ( res == null )
				return;
			var ds = res.Item1.ToDataSource();
			var col = res.Item2;
			if ( ds == null || col == null )
				return;

			IFormatSetting setting = col.TypeConverter as IFormatSetting;
			if ( setting == null )
			{
				return;
			}
			// When the provider cannot show a dialog for this setting, the handler does nothing.
			if ( FormatSettingsProvider.Current.CanDisplaySettingsDialog( setting ) )
			{
				// clone converter before modifying properties to get undoable changes
				setting = ( IFormatSetting ) ( ( ICloneable ) setting ).Clone();

				// init preview value
				if ( setting is IFormatPreview )
				{
					try
					{
						// Preview starts at 0 and uses row 0 of the column when the source has
						// rows and the value is neither null nor DBNull. Example: a first value of
						// 12.5 previews 12.5. If conversion throws, PreviewValue is left unset and
						// the error is swallowed.
						double value = 0;
						if ( ds.Count > 0 )
						{
							object o = ds.Columns[ col.Name ][ 0 ];
							if ( o != null && o != System.DBNull.Value )
							{
								value = Convert.ToDouble( o );
							}
						}
						( ( IFormatPreview ) setting ).PreviewValue = value;
					}
					catch
					{
					}
				}

				var dlgProvider = FormatSettingsProvider.Current as IFormatSettingsProviderUI;
				// A provider without UI support ends the edit with no change.
				if ( dlgProvider == null )
					return;

				if ( dlgProvider.DisplaySettingsDialog( m_Tabellenauswahl.ToIWindow(), setting ) == DlgResult.OK )
				{
					// The edited clone is cloned once more so the column does not share the
					// dialog's object; the old converter is kept for undo.
					TypeConverter oldConverter = col.TypeConverter;
					col.TypeConverter = ( TypeConverter ) ( ( ICloneable ) setting ).Clone();
					PropertyChangeUndo cvUndo = new PropertyChangeUndo(
						col,
						"TypeConverter",
						oldConverter,
						col.TypeConverter );
					Document.UndoManager.AddUndo( string.Format( ControlUI_Resources.PropertyChanged, col.Caption ), cvUndo );
				}
			}
		}

		private void ToolRenameColumn_Click( object sender, EventArgs e )
		{
			var res = m_Tabellenauswahl.SelectedColumn;
			if ( res == null )
				return;
			var ds = res.Item1.ToDataSource();
			var col = res.Item2;
			if ( ds == null || col == null )
				return;

			// The label gets the internal column name added in brackets for EMDataSource columns,
			// for example "(Name)".
			SaveItemDialog dlg = new SaveItemDialog( Document, col );
			dlg.Text = m_ContextMenu.toolRename.Text;
			dlg.CaptionTilte = ControlUI_Resources.lblSpaltenbezeichnung;
			if ( res.Item1 is EMDataSource )
				dlg.CaptionTilte += " (" + col.Name + ")";
			dlg.UpdateSelectedItem = false; // do this manually
			if ( dlg.ShowDialog( m_Tabellenauswahl ) == DialogResult.OK )
			{
				string oldName = col.Caption;
				col.Caption = dlg.NewCaption;
				PropertyChangeUndo cvUndo = new PropertyChangeUndo(
					col,
					"Caption",
					oldName,
					col.Caption );
				// The undo text uses the caption from before the rename.
				Document.UndoManager.AddUndo( string.Format( ControlUI_Resources.PropertyChanged, oldName ), cvUndo );
			}
		}

		private void m_Tabellenauswahl_NodeDrag( Crownwood.DotNetMagic.Controls.TreeControl tc, Crownwood.DotNetMagic.Controls.StartDragEventArgs e )
		{   
			// Only nodes carrying a Tag can be dragged.
			if ( e.Node == null || e.Node.Tag == null )
				return;
			StartDragDrop( e.Node );
		}
		
		/// <summary>
		/// A node Tag is either a component or a component-and-column tuple; a column drag passes
		/// that single column to the factory. Only the Link effect is offered, and telemetry
		/// records the source type, the column's data type and the resulting effect.
		/// </summary>
		private void StartDragDrop( Crownwood.DotNetMagic.Controls.Node nd )
		{
			ILTComponent comp = null;
			Column col = null;
			if ( nd.Tag is ILTComponent )
				comp = ( ILTComponent ) nd.Tag;
			else if ( nd.Tag is Tuple<ILTComponent, Column> )
			{
				var tuple = ( Tuple<ILTComponent, Column> ) nd.Tag;
				comp = tuple.Item1;
				col = tuple.Item2;
			}
			if ( comp == null )
				return;

			DragDropDataSourceFactory factory = new DragDropDataSourceFactory();
			factory.Document = Document;
			factory.DataSource = comp;
			if ( col != null )
				factory.Columns = new Column[] { col };

			var dd = CreateDragDropOperation( nd );
			using ( var tel = Telemetry.StartOperation( "Tabellenauswahl.DragDrop" ) )
			{
				tel.Properties[ "DataSource" ] = comp.GetType().Name;
				if ( col != null )
					tel.Properties[ "Column" ] = col.DataType.Name;
				var res = dd.DoDragDrop( m_Tabellenauswahl, factory, DragDropEffects.Link );
				tel.Properties[ "DragDropEffect" ] = res.ToString();
			}
		}

		/// <summary>
		/// Without its own image, the node falls back to its ImageList entry when ImageIndex is
		/// zero or more.
		/// </summary>
		private Common.Controls.DragDrop.DragDropOperation CreateDragDropOperation( Crownwood.DotNetMagic.Controls.Node nd )
		{
			Image img = nd.Image;
			if ( img == null && nd.ImageIndex >= 0 )
			{
				img = nd.TreeControl.ImageList.Images[ nd.ImageIndex ];
			}
			string caption = nd.Text;
			Common.Controls.DragDrop.DragDropOperation operation = new Common.Controls.DragDrop.DragDropOperation();
			operation.Image = ( img as Bitmap ).FromGDI();
			operation.ElementCaption = caption;
			operation.LinkEffectText = ControlUI_Resources.TabelleDragDropLinkEffect;
			operation.NoneEffectText = ControlUI_Resources.TabelleDragDropNoneEffect;

			return operation;
		}

		#endregion
	}
	#endregion
}
