using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper;
using BriveVik.Easymap.Controls.Toolstrips;

namespace BriveVik.Easymap.Aggregation.UI.OrganigramView
{
	/// <summary>
	/// Kontextmenü für gewählte Distrikte (bzw. deren Stellvertreter mit <see cref="ICommandSupport"/>): beim Öffnen
	/// werden die Befehle aller gewählten Objekte nach Namen zusammengefasst (<see cref="MultiCommand"/>), so dass ein
	/// Eintrag für alle gewählten Objekte gilt, und oben ins Menü eingefügt. Ableitungen fügen eigene Einträge an.
	/// </summary>
	internal class AggregationElementMenu
	{
		private readonly EMContextMenuStrip m_menu = new EMContextMenuStrip();
		private readonly List<ILTComponent> m_selectedObjects = new List<ILTComponent>();
		private readonly List<ToolStripItem> m_commandItems = new List<ToolStripItem>();

		public AggregationElementMenu(Control control, EMDocument doc)
		{
			Control = control;
			Document = doc;
			CheckLocation = true;
			CancelIfNoSelection = true;
			m_menu.Opening += Menu_Opening;
		}

		/// <summary>Das Control, über dem das Menü geöffnet wird.</summary>
		public Control Control { get; private set; }

		public EMDocument Document { get; private set; }

		public EMContextMenuStrip ContextMenu
		{
			get { return m_menu; }
		}

		/// <summary>Die Objekte, für die die Befehle angeboten werden.</summary>
		public List<ILTComponent> SelectedObjects
		{
			get { return m_selectedObjects; }
		}

		/// <summary>TRUE: das Menü öffnet sich nur, wenn der Mauszeiger über <see cref="Control"/> steht.</summary>
		public bool CheckLocation { get; set; }

		/// <summary>TRUE: ohne gewählte Objekte öffnet sich das Menü nicht.</summary>
		public bool CancelIfNoSelection { get; set; }

		private void Menu_Opening(object sender, CancelEventArgs e)
		{
			foreach (var item in m_commandItems)
			{
				m_menu.Items.Remove(item);
				item.Dispose();
			}
			m_commandItems.Clear();

			if (CancelIfNoSelection && m_selectedObjects.Count == 0)
			{
				e.Cancel = true;
				return;
			}
			if (CheckLocation && Control != null && !Control.ClientRectangle.Contains(Control.PointToClient(Cursor.Position)))
			{
				e.Cancel = true;
				return;
			}

			var groups = new Dictionary<string, MultiCommand>();
			var order = new List<MultiCommand>();
			foreach (var cs in m_selectedObjects.OfType<ICommandSupport>())
			{
				if (cs.Commands == null)
					continue;
				foreach (Command c in cs.Commands.Cast<Command>())
				{
					c.Update();
					if (!c.Visible)
						continue;
					string key = string.IsNullOrEmpty(c.Name) ? c.Text : c.Name;
					MultiCommand mc;
					if (!groups.TryGetValue(key, out mc))
					{
						mc = new MultiCommand();
						groups[key] = mc;
						order.Add(mc);
					}
					mc.Add(c);
				}
			}

			int pos = 0;
			foreach (var mc in order)
			{
				var item = MapViewContextMenu.InsertCommandItem(m_menu, m_menu.Items, mc, null, pos++);
				if (item != null)
					m_commandItems.Add(item);
			}
		}
	}
}
