/*
 * Provides a checkable command mirroring GlobalSettings.Current.EnablePerformanceLogging: OnUpdate
 * copies the setting into Checked, and OnExecute inverts the setting.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;


namespace BriveVik.Easymap.App.Diagnostics.Commands {
	internal class CommandEnablePerformanceLog : XamlCommand {
		#region Custom Code

		public CommandEnablePerformanceLog() : base("Performance-Logging") {
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs) {
			base.OnUpdate(updateArgs);
			Checked = GlobalSettings.Current.EnablePerformanceLogging;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs) {
			GlobalSettings.Current.EnablePerformanceLogging = !GlobalSettings.Current.EnablePerformanceLogging;
			// Refreshes Checked immediately so the check mark matches the new setting before the
			// UI update fires.
			Update(null);
			FireUpdateUIRequired();
		}

		#endregion
	}
}
