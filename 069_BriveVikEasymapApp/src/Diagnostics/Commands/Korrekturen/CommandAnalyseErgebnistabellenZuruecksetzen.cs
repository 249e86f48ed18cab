/*
 * Rebuilds the result table of every analysis in the document, one at a time. Each rebuild command
 * is awaited before the next one starts, and progress is reported through the document after each
 * table, followed by a final Finished update.
 */
using System.Threading.Tasks;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen
{
	internal class CommandAnalyseErgebnistabellenZuruecksetzen : Command
	{
		public CommandAnalyseErgebnistabellenZuruecksetzen()
			: base("Alle Analyse-Ergebnistabellen zurücksetzen")
		{
		}

		public EMDocument Document { get; set; }

		protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
		{
			if (Document == null)
			{
				throw new System.InvalidOperationException("Document == null");
			}

			ProgressEventArgs pea = new ProgressEventArgs(this, "Analyse-Ergebnistabellen zurücksetzen");
			// The analyses are copied to an array first, so Length stays fixed while the
			// percentages are computed.
			IAnalysis[] analysen = Document.AnalysisManager.FindByType<IAnalysis>().ToArray();
			int count = 0;
			foreach (IAnalysis iAnalyse in analysen)
			{
				CommandRebuildResultTable cmd = new CommandRebuildResultTable(Document, iAnalyse);
				await cmd.ExecuteAsync(Document.Form, false);
				// count is incremented after the division. With four analyses the updates report
				// 0, 0.25, 0.5 and 0.75, and completion is signalled only by the Finished update
				// below.
				pea.Percent = (float)((float)count++ / (float)analysen.Length);
				Document.SomeProgressChanged(this, pea);
			}
			pea.Finished = true;
			Document.SomeProgressChanged(this, pea);
		}
	}
}
