/*
 * Sends usage statistics on demand by calling Telemetry.SaveTelemetry(true) while a PleaseWait
 * indicator is shown; the command is always enabled and visible.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Services;
using PleaseWait = System.Windows.Forms.PleaseWait;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Diagnostics.Commands {
	internal class CommandSendTelemetryLog : Command {

		#region Properties

		#endregion
		#region Custom Code

		public CommandSendTelemetryLog() : base("Nutzungsstatistik senden") {
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs) {
			Enabled = true;
			Visible = true;
		}
		protected override void OnExecute(CommandExecuteArgs executeArgs) {
			using(new PleaseWait(executeArgs.GetParentWindow())) {
				Telemetry.SaveTelemetry(true);
			}
		}

		#endregion
	}
}
