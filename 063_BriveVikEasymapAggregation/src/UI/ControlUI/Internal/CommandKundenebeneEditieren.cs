/*
 * A command for a point structure that opens the document's property editor for that structure. It
 * shows the shared properties image and returns without doing anything when CancelExecution
 * reports that the run should not go on.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.PointStructures;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical.PointStructures;

namespace BriveVik.Easymap.Aggregation.UI.ControlUI.Internal
{
	/// <summary>
	/// Öffnet die Eigenschaften der Punktstruktur (Kundenebene), wie <see cref="CommandEditStructure"/>
	/// für Gebietsstrukturen.
	/// </summary>
	[Category(Command_Resources.Kat_ZZ_Edit)]
	[HideInMainMenu]
	public class CommandKundenebeneEditieren : PointStructureCommand
	{
		public CommandKundenebeneEditieren(EMDocument doc, PointStructure ps)
			: base(ps, doc, PointStructureCommand_Resources.Eigenschaften)
		{
		}

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Properties;
		}

		protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;

			// The structure is passed as the only element of the array, so the edit covers exactly
			// this one structure.
			await DocumentHelper.DoEditPropertiesAsync(Document, new object[] { Struktur });
		}
	}
}
