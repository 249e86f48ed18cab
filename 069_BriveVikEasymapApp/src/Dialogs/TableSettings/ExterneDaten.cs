/*
 * Lists the EMDataSource objects of the document belonging to the hosting TableSettingsDialog.
 * Each toolbar button runs an action on the selected tables, and most actions then call UpdateList
 * to refill the list. UpdateTools enables the buttons from the selection count and the clipboard
 * content. Document is read from ParentWizard on every access, so it is null while the page isn't
 * hosted, and every action then returns without effect.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.App.Dialogs.TableSettings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;

namespace BriveVik.Easymap.Documents
{
	/// <summary>
	/// Page "Tabellen" of the data-management dialog: the document's imported and linked tables,
	/// with import, link, show-table, rename, delete, copy and paste. The document is the one of
	/// the hosting TableSettingsDialog.
	/// </summary>
	public class ExterneDaten : WizardPage, ITabIcon
	{
		private readonly ToolStrip m_ToolStrip;
		private readonly ToolStripButton m_ToolImport;
		private readonly ToolStripButton m_ToolLink;
		private readonly ToolStripButton m_ToolShowTable;
		private readonly ToolStripButton m_ToolRename;
		private readonly ToolStripButton m_ToolDelete;
		private readonly ToolStripButton m_ToolCopy;
		private readonly ToolStripButton m_ToolPaste;
		private readonly SelectTypedILTComponentControl m_List;

		public ExterneDaten()
		{
			Caption = "Tabellen";
			Description = "Importierte und verknüpfte Tabellen des Dokuments.";

			// Import and link share RunImport; the flag is false for a plain import and true for
			// linking.
			m_ToolImport = new ToolStripButton("Importieren...", null, (s, e) => RunImport(false));
			m_ToolLink = new ToolStripButton("Verknüpfen...", null, (s, e) => RunImport(true));
			m_ToolShowTable = new ToolStripButton("Tabelle anzeigen", null, (s, e) => ShowTables());
			m_ToolRename = new ToolStripButton("Umbenennen", null, (s, e) => RenameSelected());
			m_ToolDelete = new ToolStripButton("Löschen", null, (s, e) => DeleteSelected());
			m_ToolCopy = new ToolStripButton("Kopieren", null, (s, e) => CopySelected());
			m_ToolPaste = new ToolStripButton("Einfügen", null, (s, e) => Paste());
			m_ToolStrip = new ToolStrip
			{
				Dock = DockStyle.Top,
				GripStyle = ToolStripGripStyle.Hidden,
				Items =
				{
					m_ToolImport, m_ToolLink, new ToolStripSeparator(), m_ToolShowTable, m_ToolRename, m_ToolDelete,
					new ToolStripSeparator(), m_ToolCopy, m_ToolPaste
				}
			};

			// MultiSelect lets show, delete and copy act on several tables at once; Types limits
			// the list to EMDataSource objects.
			m_List = new SelectTypedILTComponentControl
			{
				Dock = DockStyle.Fill,
				MultiSelect = true,
				HideSelection = false,
				FullRowSelect = true,
				View = System.Windows.Forms.View.Tile,
				TileSize = new Size(290, 32),
				Types = new[] { typeof(EMDataSource) }
			};
			m_List.SelectedIndexChanged += (s, e) => UpdateTools();
			m_List.DoubleClick += (s, e) => ShowTables();

			Controls.Add(m_List);
			Controls.Add(m_ToolStrip);

			// The list is refilled on every activation, so tables added or removed elsewhere in
			// the dialog show up.
			PageActivating += (s, e) =>
			{
				UpdateList();
				BriveVik.Services.Telemetry.LogAction("TableSettings.ExterneDaten");
			};
		}

		/// <summary>
		/// The document of the hosting TableSettingsDialog.
		/// </summary>
		public EMDocument Document => (ParentWizard as TableSettingsDialog)?.Document;

		/// <summary>
		/// With no parent wizard the page itself owns the dialogs it opens.
		/// </summary>
		private IWin32Window Owner => (IWin32Window)ParentWizard ?? this;

		private void UpdateList()
		{
			// The navigator must be set before Fill, since Fill reads the objects from it.
			m_List.ObjectNavigator = Document;
			m_List.Fill();
			UpdateTools();
		}

		private void UpdateTools()
		{
			// Example: with 0 selected, show, rename, delete and copy are off; with 2 selected,
			// all of them but rename are on.
			int n = m_List.SelectedItems.Count;
			m_ToolShowTable.Enabled = n > 0;
			m_ToolRename.Enabled = n == 1;
			m_ToolDelete.Enabled = n > 0;
			m_ToolCopy.Enabled = n > 0;
			// The clipboard is checked each time the tools are updated; the type pattern also
			// rejects a null data object.
			m_ToolPaste.Enabled = Document != null && Clipboard.GetDataObject() is IDataObject data && TableSettingsHelper.CanPasteEMDataSource(Document, data);
		}

		/// <summary>
		/// A null selection yields an empty array, so callers can test Length without a null check.
		/// </summary>
		private EMDataSource[] SelectedTables => m_List.SelectedObjects?.OfType<EMDataSource>().ToArray() ?? new EMDataSource[0];

		/// <summary>
		/// async void because it is called from a button handler; the list is refreshed only after
		/// the import wizard task has completed.
		/// </summary>
		private async void RunImport(bool verknuepfen)
		{
			if (Document == null)
			{
				return;
			}
			await DocumentHelper.RunImportWizardAsync(new DocumentHelper.ShowImportWizardArgs(Owner, Document, verknuepfen));
			UpdateList();
		}

		/// <summary>
		/// A table already shown in a table window is activated; the others get a new window.
		/// </summary>
		private void ShowTables()
		{
			if (Document == null)
			{
				return;
			}
			foreach (EMDataSource ds in SelectedTables)
			{
				// A table counts as shown when a GridControl bound through a GridControlDataBinder
				// exists for it; only the first match is activated.
				ILTComponent[] shown = Document.FindBoundComponents(ds, typeof(GridControlDataBinder), typeof(GridControl));
				if (shown.Length > 0)
				{
					Document.Form.ActivateComponent(shown[0]);
				}
				else
				{
					DocumentHelper.CreateTableView(Document, ds);
				}
			}
		}

		private void RenameSelected()
		{
			// Only the first selected table is renamed, matching the button being enabled for
			// exactly one.
			EMDataSource ds = SelectedTables.FirstOrDefault();
			if (ds == null || Document == null)
			{
				return;
			}
			using (SaveItemDialog dlg = new SaveItemDialog(Document, ds))
			{
				dlg.Text = m_ToolRename.Text;
				// The dialog must not write the caption itself; the rename is applied through
				// TableSettingsHelper instead.
				dlg.UpdateSelectedItem = false;
				if (dlg.ShowDialog(Owner) == DialogResult.OK)
				{
					TableSettingsHelper.RenameEMDataSource(Document, ds, dlg.NewCaption);
					UpdateList();
				}
			}
		}

		private void DeleteSelected()
		{
			if (Document == null)
			{
				return;
			}
			EMDataSource[] tables = SelectedTables;
			// If any table is refused, none is deleted; Any stops at the first refusal, so later
			// tables are not checked.
			if (tables.Length == 0 || tables.Any(t => !DocumentHelper.CanDeleteComponent(Document, t, t.Caption)))
			{
				return;
			}
			DocumentHelper.DeleteComponents(Document, tables);
			BriveVik.Services.Telemetry.LogAction("Delete: EMDataSource");
			UpdateList();
		}

		private void CopySelected()
		{
			EMDataSource[] tables = SelectedTables;
			if (Document != null && tables.Length > 0)
			{
				TableSettingsHelper.CopyEMDataSource(Document, tables);
				// Copying leaves the list unchanged, so only the tools are updated, which can
				// enable Paste.
				UpdateTools();
			}
		}

		private void Paste()
		{
			if (Document == null)
			{
				return;
			}
			// The clipboard is read again at click time, not taken from the last UpdateTools.
			TableSettingsHelper.PasteEMDataSource(Document, Clipboard.GetDataObject());
			UpdateList();
		}

		public Image GetTabIcon()
		{
			return null;
		}
	}
}
