/*
 * Checks how many GDI handles the process uses and warns when the count nears the limit. Checks
 * run at most once per second. At or above the warning level, every check writes a trace line and
 * a telemetry event, but the message box appears only once per process. All instances share the
 * throttle and warning state through static fields.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.GDI.Interop;

namespace BriveVik.Easymap.App.Diagnostics.Commands
	{
	class CommandCheckForGdiLeakage : XamlCommand
		{
		static int MaxGdiResources = 10000;
		/// <summary>
		/// Warning level is 80% of the limit: 10000 * 4 / 5 = 8000 handles.
		/// </summary>
		static int WarnAtGdiResources = MaxGdiResources * 4 / 5;
		static bool _WarnedForGdiLeakage = false;

		/// <summary>
		/// Starts at type initialisation, so a call within the first second after that is skipped
		/// by the interval check.
		/// </summary>
		static int _LastCheckAt = Environment.TickCount;
		static int _MinCheckInterval = 1000;

		public CommandCheckForGdiLeakage() : base("Auf GDI-Leaks prüfen")
			{
			ShouldLogExecution = false;
			// Sets the initial visibility from the configuration, because no update has been
			// requested yet.
			OnUpdate(null);
			}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
			{
			if (GlobalConfig.DebugFeatures == true)
				{
				Visible = true;
				Enabled = true;
				}
			else
				{
				Visible = false;
				Enabled = false;
				}
			}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
			{
			if (Enabled == false) return;

			if (GlobalConfig.UserInteractive == false || Visible == false || executeArgs.AllowUI == false) return;
			// Runs only when the parent window is a visible Control, so no dialog pops up over a
			// hidden or non-WinForms owner.
			if (!(executeArgs.GetParentIWindow() is Control icontrol) || icontrol.Visible == false) return;

			int now = Environment.TickCount;
			// Example: with the last check at 5000 ms and now at 5600 ms, the difference is 600,
			// which is less than 1000, so the call returns without counting.
			if (now - _LastCheckAt < _MinCheckInterval) return;
			_LastCheckAt = now;

			int gdiResources = GraphicsInformation.GetUsedGdiResourceCount();
			if (gdiResources < WarnAtGdiResources) return;

			int userResources = GraphicsInformation.GetUsedUserObjectResourceCount();

			Trace.TraceInformation($"CheckForGDILeakage: WARN: GDI-Handles: {gdiResources}, USER-Handles: {userResources}");
			var dict = new System.Collections.Generic.Dictionary<string, string>();
			dict.Add("GDI-Handles", gdiResources.ToString());
			dict.Add("USER-andles", userResources.ToString());
			Services.Telemetry.LogAction("CheckForGdiLeakage-Warn", dict);

			// Static flag, so later checks above the threshold still log but show no dialog again.
			if (!_WarnedForGdiLeakage)
				{
				_WarnedForGdiLeakage = true;
				string message = String.Format(MainForm_Resources.WarnungGdiLeaks, gdiResources, MaxGdiResources);
				MessageBox.Show(executeArgs.GetParentWindow(), message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}
	}
