/*
 * Calls RecheckLocation on every geographic layer in the document. It throws
 * InvalidOperationException when Document was not assigned before execution.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen
{
	internal class CommandCorrectGeographicLayerLocations : Command
	{
		public CommandCorrectGeographicLayerLocations() : base("'Location'-Eigenschaft für Ebenen korrigieren")
		{
		}

		public EMDocument Document { get; set; }

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (Document == null)
			{
				throw new System.InvalidOperationException("Document == null");
			}

			foreach (GeographicLayer gl in Document.NodeManager.FindByType<GeographicLayer>())
			{
				gl.RecheckLocation();
			}
		}
	}
}
