using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
	/// <summary>
	/// Zeigt eine Tabelle, die zu einer Ebene gehört (Basisdaten-, Distrikt- oder Zuordnungstabelle), in ihrer
	/// Tabellenansicht an. Je Tabelle der Ebene gibt es einen solchen Befehl; <see cref="AutoAssociateTables(EMDocument, IGeographicStructure)"/>
	/// hält die Befehle einer Ebene mit den Tabellen des Dokuments abgeglichen.
	/// </summary>
	[System.ComponentModel.Category("12_Tabellen")]
	[CommandOrdinal(30)]
	public class CommandTabelleHervorheben : GeographicStructureCommand
	{
		public CommandTabelleHervorheben(IGeographicStructure gs, EMDocument doc, DataSource table)
			: base(gs, doc, string.Format(Command_Resources.CommandTabelleHervorhebenDesc, GetTableCaption(table)))
		{
			Table = table;
			Name = "CommandTabelleHervorheben." + (table == null ? string.Empty : table.Name);
		}

		/// <summary>Die Tabelle dieses Befehls.</summary>
		public DataSource Table { get; private set; }

		/// <summary>Die Tabellenansicht, die die Tabelle gerade zeigt, oder null.</summary>
		public GridControl GridControlForTable
		{
			get
			{
				if (Document == null || Table == null)
					return null;
				return TableFinder.FindGridControls(Document, Table, false).FirstOrDefault();
			}
		}

		private static string GetTableCaption(DataSource table)
		{
			if (table == null)
				return string.Empty;
			return string.IsNullOrEmpty(table.Caption) ? table.Name : table.Caption;
		}

		protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;
			if (Table == null || Table.IsNullOrDeleted())
				return;
			await App.ControlUI.TabellenauswahlControlUI.ShowTableViewAsync(commandExecuteArgs.GetParentWindow(), Document, Table);
		}

		/// <summary>
		/// Alle Tabellen des Dokuments, die zur Ebene <paramref name="gs"/> gehören: an die Struktur gebundene Tabellen
		/// und Basisdatensichten, die für sie erzeugt wurden.
		/// </summary>
		public static IEnumerable<DataSource> FindTablesForStructure(EMDocument doc, IGeographicStructure gs)
		{
			if (doc == null || gs == null)
				yield break;
			string name = (gs as ILTComponent)?.Name;
			var seen = new HashSet<DataSource>();
			foreach (ILTComponent ltc in doc.DataSources)
			{
				var ds = ltc as DataSource;
				if (ds == null)
					continue;
				bool belongs = false;
				var sb = ltc as IStructureBound;
				if (sb != null && ReferenceEquals(sb.Struktur, gs))
					belongs = true;
				var dbv = ltc as DynamicBasisdatenView;
				if (!belongs && dbv != null && dbv.Properties != null && name != null && dbv.Properties.CreatedForStructureName == name)
					belongs = true;
				if (belongs && seen.Add(ds))
					yield return ds;
			}
		}

		/// <summary>
		/// Gleicht die Tabellenbefehle der Ebene mit den Tabellen des Dokuments ab: fehlende Befehle werden angelegt,
		/// Befehle für nicht mehr vorhandene Tabellen entfernt.
		/// </summary>
		public static void AutoAssociateTables(EMDocument doc, IGeographicStructure gs)
		{
			AutoAssociateTables(doc, gs, gs as ICommandSupport);
		}

		/// <summary>
		/// Wie oben; die Befehle kommen in <paramref name="commandSupport"/> (z. B. die Eigenschaftsseite einer
		/// Kartengrundlage).
		/// </summary>
		public static void AutoAssociateTables(EMDocument doc, IGeographicStructure gs, ICommandSupport commandSupport)
		{
			if (doc == null || gs == null || commandSupport == null || commandSupport.Commands == null)
				return;
			try
			{
				var tables = FindTablesForStructure(doc, gs).ToList();
				var existing = commandSupport.Commands.OfType<CommandTabelleHervorheben>().ToList();

				foreach (var cmd in existing)
				{
					if (cmd.Table == null || cmd.Table.IsNullOrDeleted() || !tables.Contains(cmd.Table))
					{
						commandSupport.Commands.Remove(cmd);
						cmd.Dispose();
					}
				}
				foreach (var table in tables)
				{
					if (existing.Any(c => ReferenceEquals(c.Table, table) && commandSupport.Commands.Contains(c)))
						continue;
					commandSupport.Commands.Add(new CommandTabelleHervorheben(gs, doc, table));
				}
			}
			catch (Exception e)
			{
				TraceHelper.TraceAndReportError(e, true, true, true);
			}
		}
	}
}
