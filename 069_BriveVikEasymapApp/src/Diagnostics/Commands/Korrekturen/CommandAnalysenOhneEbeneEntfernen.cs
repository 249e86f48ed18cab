using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen
{
	/// <summary>
	/// Deletes every analysis of the document whose output layer is missing or deleted; without a
	/// document it returns quietly.
	/// </summary>
	internal class CommandAnalysenOhneEbeneEntfernen : Command
	{
		public CommandAnalysenOhneEbeneEntfernen()
			: base("Analysen ohne Ebene entfernen")
		{
		}

		public EMDocument Document { get; set; }

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (Document == null)
			{
				return;
			}

			List<ILTComponent> ohneEbene = Document.AnalysisManager.FindByType<Analysis>()
				.Where(a => a.AnalyseLayer == null || a.AnalyseLayer.Deleted)
				.Cast<ILTComponent>()
				.ToList();
			if (ohneEbene.Count == 0)
			{
				return;
			}

			DocumentHelper.DeleteComponents(Document, ohneEbene);
		}
	}
}
