/*
 * Two commands close or open all table views that belong to one aggregation structure. Both
 * collect that structure's data sources with FindAllDataSourcesForStructure and compare them with
 * the DataSource of each GridControl in the document. Closing removes the matching grids. Opening
 * can first ask whether to remove all other grids, and then shows a table view for each source.
 * Each command wraps its changes in an undo container that is closed in finally and reports
 * exceptions through TraceHelper.DisplayError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Easymap.Controls.GridControl;
using System.Windows.Forms;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen
{
	/// <summary>
	/// Blendet die Tabellen einer Strukturen aus.
	/// </summary>
	[Category("12_Tabellen")]
	[CommandOrdinal(20)]
	class CommandCloseAllTables : GeographicStructureCommand
	{
		/// <summary>
		/// Initialisiert die Klasse
		/// </summary>
		public CommandCloseAllTables(IGeographicStructure gs, EMDocument doc) :
			base(gs, doc, Command_Resources.CmdCloseAllTablesCaption)
		{}

		protected override string GetXamlImageContent()
		{
			return Command_Resources.AlleDistrikttabellenSchliessen;
		}

		/// <summary>
		/// Any exception from Execute, including a failed cast of the structure, is shown to the
		/// user instead of leaving the command.
		/// </summary>
		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;
			try
			{
				Execute();
			}
			catch (Exception ex)
			{
				TraceHelper.DisplayError(commandExecuteArgs.GetParentIWindow(), ex, Command_Resources.CmdCloseAllTablesErr, true, true);
			}
		}

		/// <summary>
		/// GeographicStructure must be an EMAggregationStructureComponent, or the cast throws. Only
		/// grids bound to one of the structure's sources are removed; other grids stay open.
		/// </summary>
		public void Execute()
		{
			Document.UndoManager.BeginContainer(Command_Resources.CmdCloseAllTablesUndo, null);
			try
			{
				EMAggregationStructureComponent ast = (EMAggregationStructureComponent)GeographicStructure;
				var list = CommandShowAllTables.FindAllDataSourcesForStructure(Document, ast);

				List<ILTComponent> col = Document.FindTypedObject(typeof(GridControl), false);
				foreach (ILTComponent gc in col)
				{
					// Contains<object> compares each grid's DataSource with the list entries using
					// default object equality.
					if (list.Contains<object>(((GridControl)gc).DataSource))
						Document.DockingConfigManager.RemoveDockingControl(gc);
				}


			}
			finally
			{
				Document.UndoManager.EndContainer();
			}

		}

	}

	/// <summary>
	/// Blendet die Tabellen einer Struktur ein
	/// </summary>
	[Category("12_Tabellen")]
	[CommandOrdinal(19)]
	class CommandShowAllTables : GeographicStructureCommand
	{
		/// <summary>
		/// Initialisiert die Klasse
		/// </summary>
		public CommandShowAllTables(IGeographicStructure gs, EMDocument doc) :
			base(gs, doc,
				Command_Resources.CmdShowAllTablesCaption)
		{
			AskDeleteTableViews = true;
		}

		protected override string GetXamlImageContent()
		{
			return Command_Resources.AlleDistrikttabellenOeffnen;
		}

		/// <summary>
		/// Darf vor dem Verbergen der Tabellen nachgefragt werden?
		/// Die Tabellen werden dann bei Erfolg auch entfernt
		/// </summary>
		public bool AskDeleteTableViews { get; set; }
		/// <summary>
		/// Welches Ergebnis wurde durch Nachfragen erziehlt.
		/// </summary>
		public bool DeleteTableViews { get; set; }

		protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;
			try
			{
				await ExecuteAsync(commandExecuteArgs.GetParentWindow());
			}
			catch (Exception ex)
			{
				TraceHelper.DisplayError(commandExecuteArgs.GetParentIWindow(), ex, Command_Resources.CndShowAllTablesErr, true, true);
			}
		}

		/// <summary>
		/// A source matches when it is a DynamicBasisdatenView created for a structure with the
		/// same name, or when it is IStructureBound to this structure instance. A source that meets
		/// both rules is added twice, which is why ExecuteAsync uses Distinct.
		/// </summary>
		public static List<ILTComponent> FindAllDataSourcesForStructure(EMDocument doc, EMAggregationStructureComponent ast)
		{
			List<ILTComponent> list = new List<ILTComponent>();
			foreach (ILTComponent ltc in doc.DataSources)
			{
				if (ltc is DynamicBasisdatenView)
				{
					DynamicBasisdatenView dbv = (DynamicBasisdatenView)ltc;
					if (dbv.Properties.CreatedForStructureName == ast.Name)
						list.Add(ltc);
				}
				if (ltc is IStructureBound)
				{
					IStructureBound dbv = (IStructureBound)ltc;
					if (dbv.Struktur != null && dbv.Struktur == ast)
						list.Add(ltc);
				}
			}
			return list;
		}

		public async Task ExecuteAsync(IWin32Window parentWindow)
		{
			// Cancel ends the command before anything changes, Yes sets DeleteTableViews and No
			// clears it. When AskDeleteTableViews is false, the value a caller set is used.
			if (AskDeleteTableViews)
			{
				var result = MessageBox.Show(parentWindow, Command_Resources.CmdShowAllTablesAsk,
					Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (result == DialogResult.Cancel)
					return;
				DeleteTableViews = result == DialogResult.Yes;
			}
			 
			Document.UndoManager.BeginContainer(Command_Resources.CmdShowAllTablesUndo, null);
			try
			{
				EMAggregationStructureComponent ast = (EMAggregationStructureComponent)GeographicStructure;
				var existing = FindAllDataSourcesForStructure(Document, ast);

				// Removes every grid that does not show one of this structure's sources.
				if (DeleteTableViews)
				{
					// schließe andere Tabellen
					List<ILTComponent> col = Document.FindTypedObject(typeof(GridControl), false);
					foreach (ILTComponent gc in col)
					{
						if (!existing.Contains<object>(((GridControl)gc).DataSource))
							Document.DockingConfigManager.RemoveDockingControl(gc);
					}
				}
				// Distinct keeps a source that was listed twice from being opened twice.
				foreach (var ds in existing.Distinct())
					await App.ControlUI.TabellenauswahlControlUI.ShowTableViewAsync(parentWindow, Document, ds);
			}
			finally
			{
				Document.UndoManager.EndContainer();
			}
		}
	}
}
