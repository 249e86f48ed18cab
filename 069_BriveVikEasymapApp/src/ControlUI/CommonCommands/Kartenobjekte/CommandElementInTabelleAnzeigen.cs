/*
 * Offers a context-menu entry for a map object that lists every registered data source holding a
 * row for the object's parent key. Choosing one activates a grid control bound to that source. The
 * menu item is built with a placeholder child so it has a drop-down. Opening replaces the
 * placeholder with the current registrations and closing restores it, so the list is rebuilt on
 * each opening. Multi-selection is switched off, and a dedicated multi-command type is supplied
 * for the framework.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.TreeNodeExplorer;
using BriveVik.Easymap.Controls.TreeNodeExplorer.Commands;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Kartenobjekte
{
	/// <summary>
	/// Zeigt den Inhalt des Rows an, an dessen Element dieser  <see cref="Command"/> gebunden ist.
	/// Falls mehrere Tabellen auf dieses Element zugreifen muss der Benutzer auswählen
	/// </summary>
	class CommandElementInTabelleAnzeigen : Command, ICustomMultiCommandProvider, ICommandCustomToolStripItem
	{
		MapObjectWrapper m_mow;

		public CommandElementInTabelleAnzeigen(EMDocument doc, MapObjectWrapper mow)
		{
			m_mow = mow;
			Text = ControlUI_CommonCommands_Resources.CommandElementInTabelleAnzeigen;
			Document = doc;
			SupportsMultiselect =false;
		}

		public EMDocument Document
		{
			get;
			set;
		}

		internal void GetSubItems(ToolStripMenuItem tmi)
		{
			tmi.DropDownItems.Clear();

			// Registrations without a data source are skipped; each item keeps its entry in Tag
			// for the click handler.
			foreach (RowStateManager.RegistrationEntry entry in Document.RowStateManager.Register.FindByKey(m_mow.Parent.Key()))
			{
				if (entry.DataSource != null)
				{
					ToolStripMenuItem tsi = new ToolStripMenuItem(entry.DataSource.Caption);
					tsi.Tag = entry;
					tsi.Click += tsiDropDown_Click;
					tmi.DropDownItems.Add(tsi);
				}
			}
		}

		ToolStripMenuItem InternalCreateCustomToolStripMenuItem()
		{
			CommandBoundToolStripMenuItem tsi = new CommandBoundToolStripMenuItem(this);
			// The placeholder gives the item a submenu, which is replaced with the real entries
			// each time it opens.
			tsi.DropDownItems.Add("Dummy");
			tsi.DropDownOpening += tsi_DropDownOpening;
			tsi.DropDownClosed += tsi_DropDownClosed;
			return tsi;
		}

		private void tsi_DropDownClosed(object sender, EventArgs e)
		{
			ToolStripMenuItem tsi = sender as ToolStripMenuItem;
			if (tsi == null) return;
			tsi.DropDownItems.Clear();
			tsi.DropDownItems.Add("Dummy");
		}

		private void tsi_DropDownOpening(object sender, EventArgs e)
		{
			ToolStripMenuItem tsi = sender as ToolStripMenuItem;
			if (tsi == null) return;
			GetSubItems(tsi);
		}


		void tsiDropDown_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tsi = sender as ToolStripMenuItem;
			if (tsi == null) return;

			RowStateManager.RegistrationEntry entry = tsi.Tag as RowStateManager.RegistrationEntry;
			if (entry == null) return;

			// The entry is resolved by name again at click time; if the document no longer has
			// that object, nothing happens.
			ILTComponent dataSource = Document.FindNamedObject(entry.DataSourceName);
			if (dataSource == null) return;

			// Only the first grid control bound to the data source is activated.
			ILTComponent gc = Document.FindBoundComponents(dataSource, null, typeof(GridControl)).FirstOrDefault();
			Document.Form.ActivateComponent(gc);
		}

		MultiCommand ICustomMultiCommandProvider.CreateMultiCommand()
		{
			return new CommandElementInTabelleAnzeigenMultiCommand();
		}

		ToolStripItem ICommandCustomToolStripItem.CreateToolStripItem()
		{
			// Only the menu-item form is provided; no tool strip item is created.
			return null;
		}
		ToolStripMenuItem ICommandCustomToolStripItem.CreateToolStripMenuItem()
		{
			return InternalCreateCustomToolStripMenuItem();
		}
	}



	class CommandElementInTabelleAnzeigenMultiCommand : MultiCommandWithIcon
	{
		private CommandElementInTabelleAnzeigen FirstCommand
		{
			get { return Count == 0 ? null : this[0] as CommandElementInTabelleAnzeigen; }
		}

		public CommandElementInTabelleAnzeigenMultiCommand()
		{
		}
	}

}
