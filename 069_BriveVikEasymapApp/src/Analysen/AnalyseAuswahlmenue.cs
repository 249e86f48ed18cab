using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.MainFormCommands.Analysen;

namespace BriveVik.Easymap.App.Analysen
{
	/// <summary>
	/// Builds the analysis menu: one insert command per analysis base type, grouped by the groups of
	/// the analysis definition.
	/// </summary>
	internal class AnalyseAuswahlmenue
	{
		private readonly List<AddAnalysisCommand> m_created = new List<AddAnalysisCommand>();

		/// <summary>
		/// The analysis definitions; <see cref="Analyseninformation.Default"/> when not set.
		/// </summary>
		public Analyseninformation Analyseninformation { get; set; }

		/// <summary>
		/// Creates an <see cref="AddAnalysisCommand"/> for each base type, attaches it to the main form and
		/// adds it to the commands. Returns the number of created commands.
		/// </summary>
		public int FillAnalyseInsertCommands(CommandCollection commands, MainForm form, IContainer components)
		{
			m_created.Clear();
			var info = Analyseninformation ?? Analyseninformation.Default;
			int ordinal = 0;
			foreach (var gruppe in info.GrundtypGruppen)
			{
				foreach (var grundtyp in gruppe.Grundtypen)
				{
					var cmd = new AddAnalysisCommand(components, gruppe, grundtyp);
					cmd.Form = form;
					cmd.Ordinal = ordinal++;
					commands.Add(cmd);
					m_created.Add(cmd);
				}
			}
			return m_created.Count;
		}

		/// <summary>
		/// Inserts menu items for the created commands into the menu from index on; the groups are
		/// separated by separators.
		/// </summary>
		public void InsertMenuItems(CommandCollection commands, int index, ToolStripMenuItem menu)
		{
			AnalyseGrundtypGruppe lastGroup = null;
			foreach (var cmd in m_created)
			{
				if (!commands.Contains(cmd))
					continue;
				if (lastGroup != null && !lastGroup.Equals(cmd.AnalyseGrundtypGruppe))
					menu.DropDownItems.Insert(index++, new ToolStripSeparator());
				lastGroup = cmd.AnalyseGrundtypGruppe;
				menu.DropDownItems.Insert(index++, cmd.CreateMenuItem());
			}
		}
	}
}
