/*
 * Two context menus for the structure explorer. Both build their items anew on every Opening,
 * insert only commands that are visible after Update, and cancel the opening when no item was
 * inserted. The first menu takes its commands from whichever selected objects implement
 * ICommandSupport. The second menu creates its own two creation commands for the current Document
 * and disposes the previous set each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.PointStructures;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper;
using BriveVik.Easymap.Controls.Toolstrips;

namespace BriveVik.Easymap.Aggregation.UI.Menu
{
	/// <summary>
	/// Kontextmenü des Strukturexplorers für die gewählten Objekte: beim Öffnen werden die Befehle der Objekte
	/// (<see cref="ICommandSupport"/>) aktualisiert und die sichtbaren eingefügt. Ohne sichtbare Befehle öffnet sich
	/// das Menü nicht.
	/// </summary>
	internal class AggregationStructureContextMenu : EMContextMenuStrip
	{
		private readonly Control m_control;
		/// <summary>
		/// The selection is read only in the Opening handler, so callers fill SelectedObjects
		/// before the menu is shown, and any change takes effect at the next opening.
		/// </summary>
		private readonly List<object> m_selectedObjects = new List<object>();

		public AggregationStructureContextMenu(Control control, EMDocument doc)
		{
			m_control = control;
			Document = doc;
			Opening += AggregationStructureContextMenu_Opening;
		}

		public EMDocument Document { get; set; }

		/// <summary>Die Objekte, für die das Menü gilt.</summary>
		public IList SelectedObjects
		{
			get { return m_selectedObjects; }
		}

		private void AggregationStructureContextMenu_Opening(object sender, CancelEventArgs e)
		{
			Items.Clear();
			// Objects that do not offer commands, or whose Commands is null, add nothing. The list
			// is built in selection order.
			var commands = m_selectedObjects.OfType<ICommandSupport>()
			                                .Where(cs => cs.Commands != null)
			                                .SelectMany(cs => cs.Commands.Cast<Command>())
			                                .ToList();
			foreach (Command cmd in commands)
			{
				// Update runs before Visible is checked, so visibility reflects the current
				// document state and not the state at the last opening.
				cmd.Update();
				if (!cmd.Visible)
					continue;
				// Inserting at Items.Count appends, which keeps the commands in the order they
				// were collected.
				MapViewContextMenu.InsertCommandItem(this, Items, cmd, null, Items.Count);
			}
			// Runs over a copied array of the items rather than the live collection.
			foreach (ToolStripItem tsi in Items.Cast<ToolStripItem>().ToArray())
				MapViewContextMenu.CheckGroupItemVisibility(tsi);
			e.Cancel = Items.Count == 0;
		}
	}

	/// <summary>
	/// Kontextmenü des Strukturexplorers ohne gewähltes Objekt: Befehle zum Anlegen von Strukturen.
	/// </summary>
	internal static class AggregationExplorerContextMenu
	{
		internal class ThemedControl : EMContextMenuStrip
		{
			private readonly CommandCollection m_commands = new CommandCollection();

			public ThemedControl()
			{
				Opening += ThemedControl_Opening;
			}

			public EMDocument Document { get; set; }

			private void ThemedControl_Opening(object sender, CancelEventArgs e)
			{
				// The commands from the previous opening are disposed and cleared first, so each
				// opening works with new commands bound to the Document as it is now.
				Items.Clear();
				foreach (Command c in m_commands.Cast<Command>().ToArray())
					c.Dispose();
				m_commands.Clear();
				// Without a document there is nothing to create, so the menu does not open.
				if (Document == null)
				{
					e.Cancel = true;
					return;
				}
				m_commands.Add(new CommandNeueDistrikthierarchie(Document));
				m_commands.Add(new CommandKundenebeneEinfuegen(Document));
				foreach (Command cmd in m_commands.Cast<Command>())
				{
					cmd.Update();
					if (cmd.Visible)
						MapViewContextMenu.InsertCommandItem(this, Items, cmd, null, Items.Count);
				}
				e.Cancel = Items.Count == 0;
			}
		}
	}
}
