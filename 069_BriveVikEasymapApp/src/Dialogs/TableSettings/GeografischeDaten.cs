/*
 * Lists the GeographicLayer objects of a document and opens or activates table windows for the
 * selected layers' attribute data. Unlike the tables page, the document is assigned from outside
 * through Document, not read from the parent wizard. The list is refilled each time the page is
 * activated, and the single toolbar button follows the selection.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Documents
{
	/// <summary>
	/// Page "Geografische Daten" of the data-management dialog: the geographic layers of the
	/// document, whose attribute tables can be shown in table windows.
	/// </summary>
	public class GeografischeDaten : WizardPage, ITabIcon
	{
		private readonly ToolStripButton m_ToolShowTable;
		private readonly SelectTypedILTComponentControl m_List;
		/// <summary>
		/// Has to be assigned before the page is activated for the list to show the document's
		/// layers; ShowTables does nothing while it is null.
		/// </summary>
		private EMDocument m_Document;

		public GeografischeDaten()
		{
			Caption = "Geografische Daten";
			Description = "Die geografischen Ebenen des Dokuments und ihre Sachdaten.";

			m_ToolShowTable = new ToolStripButton("Tabelle anzeigen", null, (s, e) => ShowTables());
			ToolStrip toolStrip = new ToolStrip
			{
				Dock = DockStyle.Top,
				GripStyle = ToolStripGripStyle.Hidden,
				Items = { m_ToolShowTable }
			};

			m_List = new SelectTypedILTComponentControl
			{
				Dock = DockStyle.Fill,
				MultiSelect = true,
				HideSelection = false,
				FullRowSelect = true,
				View = System.Windows.Forms.View.Tile,
				TileSize = new Size(290, 32),
				UsePath = true,
				Types = new[] { typeof(GeographicLayer) }
			};
			// Selection changes only toggle the show-table button; the list itself is refilled on
			// activation.
			m_List.SelectedIndexChanged += (s, e) => UpdateTools();
			m_List.DoubleClick += (s, e) => ShowTables();

			Controls.Add(m_List);
			Controls.Add(toolStrip);

			PageActivating += (s, e) =>
			{
				UpdateList();
				BriveVik.Services.Telemetry.LogAction("TableSettings.GeografischeDaten");
			};
		}

		/// <summary>
		/// Set by the TableSettingsDialog.
		/// </summary>
		public EMDocument Document
		{
			get { return m_Document; }
			set { m_Document = value; }
		}

		private void UpdateList()
		{
			m_List.ObjectNavigator = m_Document;
			m_List.Fill();
			UpdateTools();
		}

		private void UpdateTools()
		{
			// The button is enabled with one or more layers selected.
			m_ToolShowTable.Enabled = m_List.SelectedItems.Count > 0;
		}

		/// <summary>
		/// A layer table already shown in a table window is activated; the others get a new window.
		/// </summary>
		private void ShowTables()
		{
			if (m_Document == null)
			{
				return;
			}
			// A null selection counts as empty, and OfType skips any selected object that isn't a
			// GeographicLayer.
			foreach (GeographicLayer layer in m_List.SelectedObjects?.OfType<GeographicLayer>() ?? Enumerable.Empty<GeographicLayer>())
			{
				// A layer counts as shown when a GridControl bound through a GridControlDataBinder
				// exists for it; only the first match is activated, otherwise a new table view is
				// created.
				ILTComponent[] shown = m_Document.FindBoundComponents(layer, typeof(GridControlDataBinder), typeof(GridControl));
				if (shown.Length > 0)
				{
					m_Document.Form.ActivateComponent(shown[0]);
				}
				else
				{
					DocumentHelper.CreateTableView(m_Document, layer);
				}
			}
		}

		/// <summary>
		/// The page supplies no tab icon.
		/// </summary>
		public Image GetTabIcon()
		{
			return null;
		}
	}
}
