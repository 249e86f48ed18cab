/*
 * Resets the geographic table of every geographic layer in the document. Each reset command is
 * awaited before the next one starts, and progress is reported after each layer, followed by a
 * Finished update.
 */
using System.Threading.Tasks;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.App.ControlUI.SpecialCommands;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen
{
	internal class CommandGeografietabellenZuruecksetzen : Command
	{
		public CommandGeografietabellenZuruecksetzen()
			: base("Alle Geografietabellen zurücksetzen")
		{
		}

		public EMDocument Document { get; set; }

		protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
		{
			if (Document == null)
			{
				throw new System.InvalidOperationException("Document == null");
			}

			ProgressEventArgs pea = new ProgressEventArgs(this, "Geografietabellen zurücksetzen");
			// The layers are copied to an array first, so Length stays fixed for the percentage.
			GeographicLayer[] gls = Document.NodeManager.FindByType<GeographicLayer>().ToArray();
			int count = 0;
			foreach (GeographicLayer gl in gls)
			{
				CommandResetGeographicTable cmd = new CommandResetGeographicTable(gl, Document);
				await cmd.ExecuteAsync(Document.Form, false);
				// The post-increment makes the first update 0. With five layers the values are 0,
				// 0.2, 0.4, 0.6 and 0.8, and the Finished update marks completion.
				pea.Percent = (float)((float)count++ / (float)gls.Length);
				Document.SomeProgressChanged(this, pea);
			}
			pea.Finished = true;
			Document.SomeProgressChanged(this, pea);
		}
	}
}
