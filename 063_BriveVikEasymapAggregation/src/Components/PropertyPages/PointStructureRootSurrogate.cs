/*
 * Wraps a root point structure as a component whose command list combines the structure's own
 * commands with the aggregation commands built for it and the document. The list is filled once in
 * the constructor. Each UpdateCommands event then asks every command to refresh against the
 * document's form.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Easymap.Controls;
using BriveVik.Common.Undo;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.DistanceMatrix;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	internal class PointStructureRootSurrogate : LTComponent, ICommandSupport
	{
		static PointStructureRootSurrogate()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(PointStructureRootSurrogate));
		}

		//********************************
		// interne Daten
		CommandCollection m_commands = new CommandCollection();
		PointStructure m_psRoot;
		EMDocument m_doc;
		//********************************

		public PointStructureRootSurrogate(PointStructure psRoot, EMDocument doc)
		{
			m_psRoot = psRoot;
			m_doc = doc;

			InsertCommands();

			// psRoot must not be null, because its Caption is read here and it is kept for the
			// PointStructure property.
			Caption = m_psRoot.Caption;

			this.Commands.UpdateCommands += Commands_UpdateCommands;
		}

		#region ICommandSupport implementation
		public CommandCollection Commands
		{
			get
			{
				return m_commands;
			}
		}


		private void Commands_UpdateCommands(object sender, System.EventArgs e)
			//=============================================================
		{
			foreach (ICommand cmd in this.Commands)
			{
				// Passes null when there is no document.
				cmd.Update(m_doc?.Form);
			}
		} // Commands_UpdateCommands
		#endregion

		private void InsertCommands()
			//==========================
		{
			// Without a document no commands are added, so the list stays empty.
			if (m_doc == null)
			{
				return;
			}

			// delete all commands
			this.m_commands.Clear();

			// childstructure commands
			{
				ICommandSupport cm = m_psRoot as ICommandSupport;
				if (cm != null)
				{
					// Commands that the structure offers itself come first, ahead of the ones
					// added below.
					this.m_commands.AddRange(cm.Commands);
				}
			}

			// register commands
			this.m_commands.Add(new CommandCreateAggregatedTable(m_psRoot, m_doc));
			this.m_commands.Add(new CommandZuordnungVergleichen(m_psRoot, m_doc));
			this.m_commands.Add(new CommandVollstaendigeZuordnungErzeugen(m_psRoot, m_doc));
			this.m_commands.Add(new CommandAufeinanderliegendeKundenZeigen(m_psRoot, m_doc));
			// Adds no entry to the command list.
			CommandTabelleHervorheben.AutoAssociateTables(m_doc, m_psRoot);

			this.m_commands.Add(new CommandZuordnungenNachObenFreigeben(m_psRoot, m_doc));
			this.m_commands.Add(new CommandZuordnungenNachObenSperren(m_psRoot, m_doc));
		} // InsertCommands

		public PointStructure PointStructure { get { return m_psRoot; } }
	}
}
