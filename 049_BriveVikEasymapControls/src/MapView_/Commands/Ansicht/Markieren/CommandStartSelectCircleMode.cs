/*
 * Starts a circular selection on the map and supplies the radius the selection mode asks for.
 * Depending on the pro-command state, either an extended UmgebungSelectionMode or a plain
 * CircularSelectionMode is created, and this command subscribes to the mode's RadiusRequested and
 * Finished events. When the mode finishes, the handlers are removed again. The shared base class
 * guards execution, focuses the container, refreshes a bitmap cursor from the command image and
 * then starts the mode on the map view.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.Controls.MapView_.Commands.Pro;
using BriveVik.Easymap.Controls.MapView_.MouseModes.UmgebungSelectionMode;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse;
using Keys = BriveVik.Common.UIElements.Keys;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren
{
	[CommandOrdinal(152)]
	[Category(@"Edit\Mark")]
	public class CommandStartSelectCircleMode : CommandStartSelectMouseModeBase
	{
		public CommandStartSelectCircleMode(IContainer c) : base(c, MapView_Command_Resources.CommandStartSelectCircleMode_Text) { }


		protected override Keys DefaultShortcutKeys => Keys.K | Keys.Control;
		protected override string GetXamlImageContent()
		{
			return Common.Resources.CircularSelection;
		}

		/// <summary>
		/// The extended mode is used whenever the pro commands are offered (neither Hidden nor NotPro); its RadiusRequested
		/// arguments then carry a selection type as well as a range.
		/// </summary>
		protected override IMouseMode CreateSelectionMode(WindowlessHostControl whc)
		{
			CircularSelectionMode csm = null;
			if(EMProConfiguration.Instance.EMProCommandState != EMProCommandStates.Hidden && EMProConfiguration.Instance.EMProCommandState != EMProCommandStates.NotPro)
			{
				csm = new UmgebungSelectionMode(MapView.MouseModeManager.Control);
			}
			else
			{
				csm = new CircularSelectionMode(MapView.MouseModeManager.Control);
			}

			// Each created mode gets its own pair of handlers. These are removed in
			// CircleMode_Finished, so a finished mode no longer calls back into this command.
			csm.RadiusRequested += mode_RadiusRequested;
			csm.Finished += CircleMode_Finished;

			return csm;
		}

		protected override MapView.CurrentModeEnum GetMouseModeEnumValue() { return MapView.CurrentModeEnum.Radius; }
		protected override void ApplyBitmapCursor(Cursor cursor) { CircularSelectionMode.DefaultCursor = cursor; }

		private void CircleMode_Finished(object sender, System.EventArgs e)
		{
			CircularSelectionMode csm = sender as CircularSelectionMode;
			if(csm == null)
			{
				// A Finished event from a sender that is not a CircularSelectionMode is reported
				// through TraceHelper.Assert and otherwise ignored.
				TraceHelper.Assert(false);
				return;
			}

			csm.Finished -= CircleMode_Finished;
			csm.RadiusRequested -= mode_RadiusRequested;
		}

		private void mode_RadiusRequested(object sender, CircularSelectionMode.RadiusRequestedEventArgs e)
		{
			// Event arguments that are not UmgebungRequestedEventArgs come from the plain circular
			// mode, which needs only a radius.
			UmgebungSelectionMode.UmgebungRequestedEventArgs ursea = e as UmgebungSelectionMode.UmgebungRequestedEventArgs;
			if(ursea == null)
			{
				using(CircularSelectionDistancePrompt csdp = new CircularSelectionDistancePrompt())
				{
					csdp.Radius = 100;
					// A cancelled dialog cancels the selection. The radius is copied back in both
					// cases, starting from 100 if the user did not change it.
					e.Cancel = csdp.ShowDialog(MapView) == DialogResult.Cancel;
					e.Radius = csdp.Radius;
				}
				return;
			}

			// Pro features inside the settings page depend on the state being Enabled, which is
			// narrower than the check that chose the extended mode.
			bool emPro = EMProConfiguration.Instance.EMProCommandState == EMProCommandStates.Enabled;
			// The page starts from a range of 100000 with the Luftlinie selection mode.
			UmgebungSettings us = PageUmgebungSettings.AskUmgebungSettings(MapView, new UmgebungSettings() {Range = 100000, SelectionMode = UmgebungSelectionModeTypes.Luftlinie}, emPro);
			// A null result from the settings page cancels the request and leaves the radius and
			// selection type untouched.
			e.Cancel = us == null;
			if(us != null)
			{
				ursea.Radius = us.Range;
				ursea.SelectionType = us.SelectionMode;
			}
		}
	}

	/// <summary>
	/// Shared base for the commands that start a selection mouse mode. Subclasses supply the mode
	/// instance, the CurrentModeEnum value used for the checked state, and how a bitmap cursor is
	/// applied. Execution, enabling and checking are sealed here.
	/// </summary>
	public abstract class CommandStartSelectMouseModeBase : MapViewCommand
	{
		public CommandStartSelectMouseModeBase(IContainer c, string text) : base(c, text) { }

		protected sealed override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			// If CancelExecution reports true, execution stops before the map view or focus is
			// touched.
			if (CancelExecution(commandExecuteArgs))
			{
				return;
			}
			
			// Without a mouse-mode manager there is no control to create the mode on, so execution
			// stops silently.
			if(MapView?.MouseModeManager == null) return;
			MapContainer.Focus();

			// The cursor is refreshed before the mode is created and started, so a DefaultCursor
			// set by ApplyBitmapCursor is in place when the new mode exists.
			GlobalUpdateBitmapCursorIcon();
			IMouseMode mode = CreateSelectionMode(MapView.MouseModeManager.Control);
			// A subclass may return null to skip starting any mode.
			if(mode == null) return;

			MapView.StartSelectionMode(mode);
		}
		protected sealed override bool CalcEnabled()
		{
			// The command requires the base conditions, a mouse-mode manager and a real selection
			// target; failing any of them disables it.
			if (!base.CalcEnabled()) return false;

			if(MapView?.MouseModeManager == null)return false;

			return HasRealSelectionTarget();
		}

		protected sealed override bool CalcChecked() { return MapView.CurrentMode == GetMouseModeEnumValue(); }

		protected abstract IMouseMode CreateSelectionMode(WindowlessHostControl whc);
		protected abstract MapView.CurrentModeEnum GetMouseModeEnumValue();

		private void GlobalUpdateBitmapCursorIcon()
		{
			// Once bitmap cursors are disabled, including after an earlier failure below, no
			// cursor is built at all.
			if(!Common.Graphics.Cursors.BitmapCursor.Enabled) return;

			string xaml = GetXamlImageContent();
			if (string.IsNullOrEmpty(xaml))
			{
				return;
			}

			try
			{
				// The cursor is 16 pixels square, scaled through GetDpiAware when a map view
				// exists.
				int dpi = MapView == null ? 16 : MapView.GetDpiAware(16);
				Cursor cur = Common.Graphics.Cursors.BitmapCursor.CreateIconCursor(Common.Graphics.XamlImageCache.Instance.GetBitmap(xaml, new Drawing.Size(dpi, dpi), Drawing.Color.White), Cursors.Arrow);
				ApplyBitmapCursor(cur);
			}
			catch
			{
				// Any failure while building or applying the cursor turns bitmap cursors off
				// globally, so later commands skip this step instead of failing again.
				Common.Graphics.Cursors.BitmapCursor.Enabled = false;
			}
		}

		protected abstract void ApplyBitmapCursor(Cursor cursor);
	}
}
