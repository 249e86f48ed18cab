/*
 * Clears the document setting that remembers which table was last chosen when creating an
 * analysis. OnUpdate enables the command only when the "LastSelTableForAnalysis" entry exists in
 * the property bag, and OnExecute removes that entry.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using System.Collections.Generic;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
	internal class CommandZuletztVerwendeteTabelleFuerAnalyseZurücksetzen : Command
	{
		#region construction
		public CommandZuletztVerwendeteTabelleFuerAnalyseZurücksetzen()
			: base("Zuletzt verwendete Tabelle bei Analyseerstellung zurücksetzen")
		{
		}
		#endregion
		#region public properties
		public EMDocument Document { get; set; }
		#endregion
		#region Command overrides
		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			Enabled = Document != null && Document.DocumentProperties.PropertyBag["LastSelTableForAnalysis"] != null;
		}
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			// OnExecute does not rely on the enabled state, so a missing document simply returns.
			if (Document == null)
			{
				return;
			}
			Document.DocumentProperties.PropertyBag.Remove("LastSelTableForAnalysis");
		}
		#endregion
	}
}
