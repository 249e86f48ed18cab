/*
 * Builds the table-selection context menu from twenty items, four of them separators, each
 * captioned in German and added in a fixed order. The table-display item comes first and is shown
 * in bold. The items are public fields, so other code can toggle and wire them without searching
 * Items.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Easymap.Controls.Toolstrips;

namespace BriveVik.Easymap.App.ControlUI
{
	/// <summary>
	/// Context menu of the table selection (Tabellenauswahl). TabellenauswahlControlUI wires the
	/// clicks and decides in Opening which items are visible and enabled.
	/// </summary>
	public class TabellenauswahlContextMenu : EMContextMenuStrip
	{
		public ToolStripMenuItem toolShowTableWindow;
		public ToolStripSeparator toolStripSeparator1;
		public ToolStripMenuItem toolProperties;
		public XamlToolStripMenuItem toolPropertiesView;
		public ToolStripMenuItem toolRename;
		public ToolStripMenuItem toolCopy;
		public ToolStripMenuItem toolPaste;
		public ToolStripMenuItem toolDelete;
		public ToolStripSeparator toolStripSeparator2;
		public ToolStripMenuItem toolRefreshData;
		/// <summary>
		/// Named for the imported case, this item offers conversion into a linked table;
		/// toolConvertLink below offers the reverse.
		/// </summary>
		public ToolStripMenuItem toolConvertImport;
		public ToolStripMenuItem toolConvertLink;
		public ToolStripMenuItem toolSetPrimaryKey;
		public ToolStripSeparator toolStripSeparator3;
		public ToolStripMenuItem toolAddColumn;
		public ToolStripMenuItem toolDeleteColumn;
		public ToolStripMenuItem toolRenameColumn;
		public ToolStripMenuItem toolColumnFormat;
		public ToolStripSeparator toolStripSeparatorDelete;
		public ToolStripMenuItem toolDeleteColumn2;

		public TabellenauswahlContextMenu()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.toolShowTableWindow = new ToolStripMenuItem();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.toolProperties = new ToolStripMenuItem();
			this.toolPropertiesView = new XamlToolStripMenuItem();
			this.toolRename = new ToolStripMenuItem();
			this.toolCopy = new ToolStripMenuItem();
			this.toolPaste = new ToolStripMenuItem();
			this.toolDelete = new ToolStripMenuItem();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.toolRefreshData = new ToolStripMenuItem();
			this.toolConvertImport = new ToolStripMenuItem();
			this.toolConvertLink = new ToolStripMenuItem();
			this.toolSetPrimaryKey = new ToolStripMenuItem();
			this.toolStripSeparator3 = new ToolStripSeparator();
			this.toolAddColumn = new ToolStripMenuItem();
			this.toolDeleteColumn = new ToolStripMenuItem();
			this.toolRenameColumn = new ToolStripMenuItem();
			this.toolColumnFormat = new ToolStripMenuItem();
			this.toolStripSeparatorDelete = new ToolStripSeparator();
			this.toolDeleteColumn2 = new ToolStripMenuItem();
			this.SuspendLayout();
			//
			// toolShowTableWindow
			//
			this.toolShowTableWindow.Name = "toolShowTableWindow";
			this.toolShowTableWindow.Text = "Tabelle anzeigen";
			this.toolShowTableWindow.Font = new System.Drawing.Font(this.toolShowTableWindow.Font, System.Drawing.FontStyle.Bold);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolProperties.Name = "toolProperties";
			this.toolProperties.Text = "Eigenschaften...";
			this.toolPropertiesView.Name = "toolPropertiesView";
			this.toolPropertiesView.Text = "Bearbeiten...";
			this.toolRename.Name = "toolRename";
			this.toolRename.Text = "Umbenennen";
			this.toolCopy.Name = "toolCopy";
			this.toolCopy.Text = "Kopieren";
			this.toolPaste.Name = "toolPaste";
			this.toolPaste.Text = "Einfügen";
			this.toolPaste.ToolTipText = "Tabelle aus der Zwischenablage einfügen";
			this.toolDelete.Name = "toolDelete";
			this.toolDelete.Text = "Löschen";
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolRefreshData.Name = "toolRefreshData";
			this.toolRefreshData.Text = "Daten aktualisieren";
			this.toolConvertImport.Name = "toolConvertImport";
			this.toolConvertImport.Text = "In verknüpfte Tabelle umwandeln";
			this.toolConvertLink.Name = "toolConvertLink";
			this.toolConvertLink.Text = "In importierte Tabelle umwandeln";
			this.toolSetPrimaryKey.Name = "toolSetPrimaryKey";
			this.toolSetPrimaryKey.Text = "Primärschlüssel festlegen...";
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolAddColumn.Name = "toolAddColumn";
			this.toolAddColumn.Text = "Spalte hinzufügen...";
			this.toolDeleteColumn.Name = "toolDeleteColumn";
			this.toolDeleteColumn.Text = "Spalten löschen...";
			this.toolRenameColumn.Name = "toolRenameColumn";
			this.toolRenameColumn.Text = "Spalte umbenennen";
			this.toolColumnFormat.Name = "toolColumnFormat";
			this.toolColumnFormat.Text = "Spaltenformat...";
			this.toolStripSeparatorDelete.Name = "toolStripSeparatorDelete";
			this.toolDeleteColumn2.Name = "toolDeleteColumn2";
			this.toolDeleteColumn2.Text = "Spalte löschen";
			//
			// TabellenauswahlContextMenu
			//
			this.Items.AddRange(new ToolStripItem[] {
				this.toolShowTableWindow,
				this.toolStripSeparator1,
				this.toolProperties,
				this.toolPropertiesView,
				this.toolRename,
				this.toolCopy,
				this.toolPaste,
				this.toolDelete,
				this.toolStripSeparator2,
				this.toolRefreshData,
				this.toolConvertImport,
				this.toolConvertLink,
				this.toolSetPrimaryKey,
				this.toolStripSeparator3,
				this.toolAddColumn,
				this.toolDeleteColumn,
				this.toolRenameColumn,
				this.toolColumnFormat,
				this.toolStripSeparatorDelete,
				this.toolDeleteColumn2});
			this.Name = "TabellenauswahlContextMenu";
			this.ResumeLayout(false);
		}
	}
}
