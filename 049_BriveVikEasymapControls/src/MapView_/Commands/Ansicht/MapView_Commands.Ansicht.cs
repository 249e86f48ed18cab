/*
 * Defines the map view's view commands: rotating and shearing a geographic area, switching between
 * pan and zoom mode, toggling automatic scale calculation and the zoom target, and zooming to 100
 * percent, to everything, in, out, back and to the selection. Each command first asks
 * CancelExecution and returns when it says so, then acts on the object from GetCurrentZoomObject
 * or on the inherited MapContainer and MapView. Most zoom commands focus the container first and
 * end with MapContainer.Refresh(true) and MapView.UpdateToolBar, so the drawing and the toolbar's
 * checked and enabled states follow the new view. Zoom in and out on the root step through the map
 * scale ranges of the last selected geographic area; when centred on a point they store the
 * previous viewport with SetLastViewport, and CommandZoomLast zooms back to the object's
 * LastViewport.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.WinApi;
using BriveVik.WindowlessComponents;
namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht
{
	using WindowlessComponents = global::BriveVik.WindowlessComponents;
	/// <summary>
	/// Rotates the current zoom object by -10 per execution; it is enabled only while that object
	/// is a GeographicArea.
	/// </summary>
	internal class CommandRotateObjectRight : MapViewCommand
	{
		#region Template
		public CommandRotateObjectRight(IContainer c)  : base(c, MapView_Command_Resources.CommandRotateObjectRight_Text) {}

		#endregion Template

		#region Execute/Check/Available
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			// GetCurrentZoomObject may return null here, and the command then does nothing.
			var wc = GetCurrentZoomObject();

			if (wc == null) {
				return;
			}

			wc.Rotate(-10);
		}

		protected override bool CalcEnabled()
		{
			if (base.CalcEnabled() == false) {
				return false;
			}

			// A null zoom object fails the is test as well, so the command is disabled when
			// nothing is zoomed or the zoomed object is not a GeographicArea.
			return GetCurrentZoomObject() is WindowlessComponents.Special.Predefined.GeographicArea;
		}
		#endregion Execute/Check/Available
	}

	/// <summary>
	/// https://de.wikipedia.org/wiki/Scherung_(Geometrie)
	/// </summary>
	public class CommandShearLeft : MapViewCommand
	{
		#region Template
		public CommandShearLeft(IContainer c)  : base(c, MapView_Command_Resources.CommandShearLeftObject_Text) {}
		#endregion Template

		#region Execute/Check/Available
		/// <summary>
		/// Executes the command.
		/// </summary>
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			var wc = GetCurrentZoomObject();

			if (wc == null) {
				return;
			}

			// Left shear uses a negative factor; CommandShearRight applies +0.1 behind the same
			// guards.
			wc.Shear(-0.1F);

		}

		protected override bool CalcEnabled()
		{
			if (base.CalcEnabled() == false) {
				return false;
			}

			return GetCurrentZoomObject() is WindowlessComponents.Special.Predefined.GeographicArea;
		}
		#endregion Execute/Check/Available

	}

	internal class CommandShearRight : MapViewCommand
	{
		#region Template
		public CommandShearRight(IContainer c)  : base(c, MapView_Command_Resources.CommandShearRightObject_Text)
		{}
		#endregion Template

		#region Execute/Check/Available
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			var wc = GetCurrentZoomObject();

			if (wc == null) {
				return;
			}

			wc.Shear(0.1F);
		}

		protected override bool CalcEnabled()
		{
			if (base.CalcEnabled() == false) {
				return false;
			}

			return GetCurrentZoomObject() is WindowlessComponents.Special.Predefined.GeographicArea;
		}
		#endregion Execute/Check/Available
	}

	[Category(@"Ansicht\ZoomPanModes")]
	[Common.CommandSupport.CommandOrdinal(320)]
	public class CommandStartPanMode : MapViewCommand
	{
		#region Template
		public CommandStartPanMode(IContainer c)  : base(c, MapView_Command_Resources.CommandStartPanMode_Text)
		{}

		protected override Common.UIElements.Keys DefaultShortcutKeys { get => (Common.UIElements.Keys)(Common.UIElements.Keys.Control | Common.UIElements.Keys.H); }
		protected override string GetXamlImageContent() => Common.Resources.PanMode;
		#endregion Template

		#region Execute/Check/Available
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			// The map container is focused before the switch; CalcChecked reports checked for as
			// long as CurrentMode stays Pan.
			MapContainer.Focus();
			MapView.SetPanMode();
		}

		protected override bool CalcChecked()
		{
			return MapView.CurrentMode == Easymap.Controls.MapView.CurrentModeEnum.Pan;
		}

		/// <summary>
		/// Both CalcAvailable and CalcVisible return false, so this command is reported unavailable
		/// and hidden whatever the current mode.
		/// </summary>
		protected override bool CalcAvailable()
		{
			return false;
		}
		protected override bool CalcVisible()
		{
			return false;
		}
		#endregion Execute/Check/Available
	}

	[Category(@"Ansicht\ZoomPanModes")]
	[Common.CommandSupport.CommandOrdinal(321)]
	public class CommandStartZoomMode : MapViewCommand
	{
		#region Template
		public CommandStartZoomMode(IContainer c)  : base(c, MapView_Command_Resources.CommandStartZoomMode_Text)
		{ }
		protected override Common.UIElements.Keys DefaultShortcutKeys { get => (Common.UIElements.Keys)(Common.UIElements.Keys.Control | Common.UIElements.Keys.J); }
		protected override string GetXamlImageContent() => Common.Resources.ZoomMode;
		#endregion Template

		#region Execute/Check/Available
		/// <summary>
		/// Executes the command.
		/// </summary>
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			MapContainer.Focus();
			// Counterpart of CommandStartPanMode; CalcChecked reports checked while CurrentMode is
			// Zoom.
			MapView.SetZoomMode();
		}

		protected override bool CalcChecked()
		{
			return MapView.CurrentMode == Easymap.Controls.MapView.CurrentModeEnum.Zoom;
		}
		#endregion Execute/Check/Available
	}

	[Category(@"Ansicht\ZoomExt2")]
	[Common.CommandSupport.CommandOrdinal(361)]
	public class CommandSwitchScaleCalculationMode : MapViewCommand
	{
		#region Template
		public CommandSwitchScaleCalculationMode(IContainer c)  : base(c, MapView_Command_Resources.CommandSwitchScaleCalculationMode_Text)
		{
			// CheckOnClick makes the command a toggle whose check state is re-read from
			// CalcChecked.
			this.CheckOnClick = true;
		}
		protected override string GetXamlImageContent() => Common.Resources.zoomautomatik;

		#endregion Template

		#region Execute/Check/Available
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			// DiagonalPivots switches to None, and any other mode, None included, switches to
			// DiagonalPivots.
			if (MapContainer.Zeichenflaeche.ScaleCalculationMode == WindowlessComponents.Special.Special.Zoomautomatik.ScaleCalculationModes.DiagonalPivots) {
				MapContainer.Zeichenflaeche.ScaleCalculationMode = WindowlessComponents.Special.Special.Zoomautomatik.ScaleCalculationModes.None;
			} else {
				MapContainer.Zeichenflaeche.ScaleCalculationMode = WindowlessComponents.Special.Special.Zoomautomatik.ScaleCalculationModes.DiagonalPivots;
			}

			// The toolbar is refreshed first, so CheckState reflects the new mode before it is
			// stored as the "Zoomautomatik" operation property.
			this.MapView.UpdateToolBar();
			base.SetOperationProperty("Zoomautomatik", CheckState.ToString());
		}

		protected override bool CalcChecked()
		{
			// Any mode other than None counts as checked.
			return MapContainer.Zeichenflaeche.ScaleCalculationMode != WindowlessComponents.Special.Special.Zoomautomatik.ScaleCalculationModes.None;
		}
		#endregion Execute/Check/Available
	}

	[Category(@"Ansicht\ZoomExt2")]
	[Common.CommandSupport.CommandOrdinal(360)]
	public class CommandSwitchZoomTarget : MapViewCommand
	{
		#region Template
		public CommandSwitchZoomTarget(IContainer c)  : base(c, MapView_Command_Resources.CommandSwitchZoomTarget_Text)
		{}
		protected override Common.UIElements.Keys DefaultShortcutKeys { get => (Common.UIElements.Keys)(Common.UIElements.Keys.F9); }
		protected override string GetXamlImageContent() => Common.Resources.ZoomInKarte;
		/// <summary>
		/// Only a GeographicArea or a Lupe may become the zoom target; null, or a selection that is
		/// not a WindowlessZoomableContainer (the callers' as cast yields null), is rejected.
		/// </summary>
		private static bool IsAllowedZoomContainer(WindowlessComponents.WindowlessZoomableContainer wc)
		{
			if (wc == null) {
				return false;
			}
			return
				   wc is WindowlessComponents.Special.Predefined.GeographicArea ||
				   wc is WindowlessComponents.Special.Predefined.Lupe;
		}
		#endregion Template

		#region Execute/Check/Available
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			// A read-only or non-selectable view ignores the command entirely.
			if (MapView.ReadOnly || !MapView.Selectable) {
				return;
			}

			// When the zoom target is anything but the root, one execution resets it to the root
			// and stops, so the command toggles back and forth.
			if (MapContainer.ZoomTarget != MapContainer.Root) {
				MapContainer.ZoomTarget = MapContainer.Root;
				// The toolbar update is queued through Common.Deferrer rather than run inline.
				Common.Deferrer.EnqueueDeferredAction(MapView.UpdateToolBar);
				TelemetryLog("ResetKartenzoom");
				return;
			}


			// Only a single selected object can become the zoom target; if it is not an allowed
			// container, nothing changes and nothing is logged.
			var wct = MapContainer.UniqueSelectedObject;

			if (wct != null) {
				if (IsAllowedZoomContainer(wct as WindowlessComponents.WindowlessZoomableContainer)) {
					MapContainer.ZoomTarget = wct as WindowlessComponents.WindowlessZoomableContainer;
					Common.Deferrer.EnqueueDeferredAction(MapView.UpdateToolBar);

					TelemetryLog("SetKartenzoom");
				}
			}
		}

		protected override bool CalcEnabled()
		{
			if (base.CalcEnabled() == false) {
				return false;
			}


			var wct = MapContainer.UniqueSelectedObject;

			// The command also stays enabled while zoomed into a target, so the user can always
			// switch back to the root.
			return IsAllowedZoomContainer(wct as WindowlessComponents.WindowlessZoomableContainer) || CalcChecked();
		}

		protected override bool CalcChecked()
		{
			return MapContainer.ZoomTarget != MapContainer.Root;
		}
		#endregion Execute/Check/Available
	}

	[Category(@"Ansicht\ZoomExt")]
	[Common.CommandSupport.CommandOrdinal(342)]
	public class CommandZoom100Percent : MapViewCommand
	{
		#region Template
		public CommandZoom100Percent(IContainer c)  : base(c, MapView_Command_Resources.CommandZoom100Percent_Text)
		{}
		protected override string GetXamlImageContent() => Common.Resources.Zoom100Prozent;
		#endregion Template

		#region Execute/Check/Available
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			MapContainer.Focus();
			// Sets the drawing surface to 100 percent and then redraws with Refresh(true).
			MapContainer.Zeichenflaeche.ZoomPercent(100);
			MapContainer.Refresh(true);
			MapView.UpdateToolBar();
		}
		#endregion Execute/Check/Available
	}

	[Category(@"Ansicht\ZoomExt")]
	[Common.CommandSupport.CommandOrdinal(344)]
	public class CommandZoomAll : MapViewCommand
	{
		#region Template
		public CommandZoomAll(IContainer c)  : base(c, MapView_Command_Resources.CommandZoomAll_Text)
		{}
		protected override Common.UIElements.Keys DefaultShortcutKeys => (Common.UIElements.Keys)(Common.UIElements.Keys.Control | Common.UIElements.Keys.G);
		protected override string GetXamlImageContent() => Common.Resources.Gesamtansicht;
		#endregion Template

		#region Execute/Check/Available
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			MapContainer.Focus();
			// Resets the view of whatever object is currently zoomed, which is the root or a zoom
			// target chosen by CommandSwitchZoomTarget.
			GetCurrentZoomObject().ResetView();
			MapContainer.Refresh(true);
			MapView.UpdateToolBar();
		}
		#endregion Execute/Check/Available
	}

	[Category(@"Ansicht\ZoomDirect")]
	[Common.CommandSupport.CommandOrdinal(330)]
	public class CommandZoomIn : MapViewCommand
		#region ICommandCustomShortcutDisplayString
			, Common.Winforms.CommandSupport.ICommandCustomShortcutDisplayString
		#endregion ICommandCustomShortcutDisplayString
	{
		#region Template
		public CommandZoomIn(IContainer c)  : base(c, MapView_Command_Resources.CommandZoomIn_Text)
		{}
		protected override Common.UIElements.Keys DefaultShortcutKeys => (Common.UIElements.Keys)(Common.UIElements.Keys.Control | Common.UIElements.Keys.Oemplus);
		protected override string GetXamlImageContent() => Common.Resources.ZoomIn;
		#endregion Template

		#region Zentrum
		/// <summary>
		/// Optional point to keep under the cursor while zooming; it is given in the outer
		/// coordinates that OuterInverseCompositeTransform maps into the zoom object's space.
		/// </summary>
		public Drawing.PointF? CenterOn { get; set; }
		#endregion Zentrum

		#region Execute/Check/Available
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			MapContainer.Focus();

			try {

				var fls = GetCurrentZoomObject();

				var lsga = GetLastSelectedGeographicArea();

				var doStdZoom = true;


				// Scale-range stepping applies only when the root is zoomed and the last selected
				// geographic area has projection settings; in every other case doStdZoom stays
				// true and the object's own ZoomIn runs.
				if (fls is WindowlessComponents.WindowlessRoot) {

					if (lsga?.ProjectionSettings != null) {
						var currentDisplayScale = WindowlessComponents.Special.Special.Skalierung.DefaultScaleVisibilityController.GetCurrentDisplayScale(lsga);

						var gmsr = lsga.GetMapScaleRanges();

						// Example: scale 4000 in a range at zoom level 10 with center 5000 gives z
						// = 11, because 4000 < 5000; at scale 6000, z stays 10 and the step lands
						// on the minimum of the current level.
						var CurrentRange = gmsr.GetRangeFromScale((int)currentDisplayScale);

						if (CurrentRange != null) {
							var z = CurrentRange.Zoomlevel;
							if (currentDisplayScale < CurrentRange.Center) {
								z++;
							}

							Maps.Providers.SpecialSupports.MapScaleRange NextRange = gmsr.GetRangeFromZoomlevel(z);

							// Once a current range is found, the standard zoom is skipped even if
							// no next range exists, and that case only beeps.
							doStdZoom = false;

							// A next range must exist and have a positive ScaleDenominatorMin;
							// otherwise the view is left unchanged.
							if (NextRange != null && NextRange.ScaleDenominatorMin > 0) {
								var pivot = Drawing.PointF.Empty;
								if (CenterOn != null) {
									var cot = CenterOn.Value.TransformPoint(fls.OuterInverseCompositeTransform);

									// A centre point outside the object's sensitive area ends
									// OnExecute at once, skipping the refresh and toolbar update
									// at the end.
									if (!fls.SensitveLocation.Contains(cot)) {
										return;
									}

									// The pivot is computed with the transform from before the
									// zoom, so it names the content point under the cursor.
									pivot = CenterOn.Value.TransformPoint(fls.InverseCompositeTransform);
								}
								// The viewport from before the scale change is kept so it can be
								// stored as the last viewport afterwards.
								var oldVp = fls.Viewport;

								WindowlessComponents.Special.Special.Skalierung.DefaultScaleVisibilityController.SetCurrentDisplayScale(lsga, NextRange.ScaleDenominatorMin);

								// PointF.Empty marks "no centre", so a CenterOn that maps exactly
								// to the origin is handled like no centre at all.
								if (!pivot.IsEmpty) {
									fls.Pan(pivot);

									pivot = CenterOn.Value.TransformPoint(fls.InverseCompositeTransform);

									var vp = fls.Viewport.CloneTyped();
									// After the pan, the same screen point is mapped again with
									// the new transform, and the viewport pivot is moved by that
									// offset in the opposite direction. Example: vp.Pivot
									// (100,100) with a recomputed pivot of (120,90) gives svcn
									// (20,-10) and a new pivot of (80,110).
									var svcn = new Drawing.PointF(pivot.X - vp.Pivot.X, pivot.Y - vp.Pivot.Y);
									vp.Pivot = new Drawing.PointF(vp.Pivot.X - svcn.X, vp.Pivot.Y - svcn.Y);
									fls.Viewport = vp;
									// Setting Viewport directly goes through SetLastViewport, so
									// the stored last viewport is the one from before the zoom,
									// which is what CommandZoomLast returns to.
									fls.SetLastViewport(oldVp);
								}
							} else {
								// 0x30 is the Win32 exclamation sound; here it signals that no
								// further zoom level exists.
								Win32.MessageBeep(0x30);
							}
						}
					}
				}

				if (doStdZoom) {
					var pivot = Drawing.PointF.Empty;
					if (CenterOn != null) {
						var cot = CenterOn.Value.TransformPoint(fls.OuterInverseCompositeTransform);

						if (!fls.SensitveLocation.Contains(cot)) {
							return;
						}

						pivot = CenterOn.Value.TransformPoint(fls.InverseCompositeTransform);
					}

					// Standard path: the same centring steps as above around the object's own
					// ZoomIn, but without storing a last viewport.
					fls.ZoomIn();

					if (!pivot.IsEmpty) {
						fls.Pan(pivot);

						pivot = CenterOn.Value.TransformPoint(fls.InverseCompositeTransform);

						var vp = fls.Viewport.CloneTyped();
						var svcn = new Drawing.PointF(pivot.X - vp.Pivot.X, pivot.Y - vp.Pivot.Y);
						vp.Pivot = new Drawing.PointF(vp.Pivot.X - svcn.X, vp.Pivot.Y - svcn.Y);
						fls.Viewport = vp;
					}
				}
			} catch (WindowlessComponents.BadViewportException) {
				// An invalid viewport from any of the zoom steps is answered with a beep, and the
				// method still refreshes and updates the toolbar below.
				Win32.MessageBeep(0x30);
			}
			MapContainer.Refresh(true);
			MapView.UpdateToolBar();
		}
		#endregion Execute/Check/Available

		#region ICommandCustomShortcutDisplayString
		string Common.Winforms.CommandSupport.ICommandCustomShortcutDisplayString.GetCustomShortcutDisplayString()
		{
			// The menu shows a custom text for the shortcut instead of a rendering of
			// Ctrl+Oemplus.
			return MapView_Command_Resources.CommandZoomInShortcutDisplayString;
		}
		#endregion ICommandCustomShortcutDisplayString
	}

	[Category(@"Ansicht\ZoomExt")]
	[Common.CommandSupport.CommandOrdinal(341)]
	public class CommandZoomLast : MapViewCommand
	{
		#region Template
		public CommandZoomLast(IContainer c)  : base(c, MapView_Command_Resources.CommandZoomLast_Text)
		{ }
		protected override Common.UIElements.Keys DefaultShortcutKeys { get => (Common.UIElements.Keys)(Common.UIElements.Keys.Control | Common.UIElements.Keys.L); }
		protected override string GetXamlImageContent() => Common.Resources.ZoomPrevious;
		#endregion Template

		#region Execute/Check/Available
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			MapContainer.Focus();
			// Without a stored last viewport, only the refresh and toolbar update happen.
			var lastviewport = GetCurrentZoomObject().LastViewport;
			if (lastviewport != null) {
				GetCurrentZoomObject().ZoomParallelogram(lastviewport);
			}
			MapContainer.Refresh(true);
			MapView.UpdateToolBar();
		}
		#endregion Execute/Check/Available
	}

	[Category(@"Ansicht\ZoomDirect")]
	[Common.CommandSupport.CommandOrdinal(331)]
	public class CommandZoomOut : MapViewCommand
		#region ICommandCustomShortcutDisplayString
		, Common.Winforms.CommandSupport.ICommandCustomShortcutDisplayString
		#endregion ICommandCustomShortcutDisplayString
	{
		#region Template
		public CommandZoomOut(IContainer c)  : base(c, MapView_Command_Resources.CommandZoomOut_Text)
		{}
		protected override Common.UIElements.Keys DefaultShortcutKeys => (Common.UIElements.Keys)(Common.UIElements.Keys.Control | Common.UIElements.Keys.OemMinus);
		protected override string GetXamlImageContent() => Common.Resources.ZoomOut;
		#endregion Template

		#region Zentrum
		/// <summary>
		/// Same role as CommandZoomIn.CenterOn, for zooming out.
		/// </summary>
		public Drawing.PointF? CenterOn { get; set; }
		#endregion Zentrum

		#region Execute/Check/Available
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			MapContainer.Focus();

			try {

				var fls = GetCurrentZoomObject();

				var lsga = GetLastSelectedGeographicArea();

				var doStdZoom = true;


				if (fls is WindowlessComponents.WindowlessRoot) {

					if (lsga?.ProjectionSettings != null) {
						var currentDisplayScale = WindowlessComponents.Special.Special.Skalierung.DefaultScaleVisibilityController.GetCurrentDisplayScale(lsga);
						var gmsr = lsga.GetMapScaleRanges();

						var CurrentRange = gmsr.GetRangeFromScale((int)currentDisplayScale);

						if (CurrentRange != null) {
							var z = CurrentRange.Zoomlevel;
							// Mirrors zoom in. Example: scale 6000 in level 10 with center 5000
							// gives z = 9; at scale 4000, z stays 10.
							if (currentDisplayScale > CurrentRange.Center) {
								z--;
							}
							Maps.Providers.SpecialSupports.MapScaleRange NextRange = gmsr.GetRangeFromZoomlevel(z);
							doStdZoom = false;
							// Goes ahead when the lookup returns another range, or when the scale
							// is still below the current range's center; a scale at or above the
							// center with the same range returned beeps instead.
							if (NextRange != null && (CurrentRange != NextRange || currentDisplayScale < CurrentRange.Center)) {
								var pivot = Drawing.PointF.Empty;
								if (CenterOn != null) {
									var cot = CenterOn.Value.TransformPoint(fls.OuterInverseCompositeTransform);

									if (!fls.SensitveLocation.Contains(cot)) {
										return;
									}

									pivot = CenterOn.Value.TransformPoint(fls.InverseCompositeTransform);
								}
								var oldVp = fls.Viewport;

								// Zooming out jumps to the maximum scale denominator of the chosen
								// range, while zooming in uses the minimum.
								WindowlessComponents.Special.Special.Skalierung.DefaultScaleVisibilityController.SetCurrentDisplayScale(lsga, NextRange.ScaleDenominatorMax);

								if (!pivot.IsEmpty) {
									fls.Pan(pivot);

									pivot = CenterOn.Value.TransformPoint(fls.InverseCompositeTransform);

									var vp = fls.Viewport.CloneTyped();
									var svcn = new Drawing.PointF(pivot.X - vp.Pivot.X, pivot.Y - vp.Pivot.Y);
									vp.Pivot = new Drawing.PointF(vp.Pivot.X - svcn.X, vp.Pivot.Y - svcn.Y);
									fls.Viewport = vp;
									fls.SetLastViewport(oldVp);
								}
							} else {
								Win32.MessageBeep(0x30);
							}
						}
					}
				}


				if (doStdZoom) {
					var pivot = Drawing.PointF.Empty;
					if (CenterOn != null) {
						var cot = CenterOn.Value.TransformPoint(fls.OuterInverseCompositeTransform);

						if (!fls.SensitveLocation.Contains(cot)) {
							return;
						}

						pivot = CenterOn.Value.TransformPoint(fls.InverseCompositeTransform);
					}

					fls.ZoomOut();

					if (!pivot.IsEmpty) {
						fls.Pan(pivot);

						pivot = CenterOn.Value.TransformPoint(fls.InverseCompositeTransform);

						var vp = fls.Viewport.CloneTyped();
						var svcn = new Drawing.PointF(pivot.X - vp.Pivot.X, pivot.Y - vp.Pivot.Y);
						vp.Pivot = new Drawing.PointF(vp.Pivot.X - svcn.X, vp.Pivot.Y - svcn.Y);
						fls.Viewport = vp;
					}

				}
			} catch (WindowlessComponents.BadViewportException) {
				Win32.MessageBeep(0x30);
			}
			MapContainer.Refresh(true);
			MapView.UpdateToolBar();

		}
		#endregion Execute/Check/Available

		#region ICommandCustomShortcutDisplayString
		string Common.Winforms.CommandSupport.ICommandCustomShortcutDisplayString.GetCustomShortcutDisplayString()
		{
			return MapView_Command_Resources.CommandZoomOutShortcutDisplayString;
		}
		#endregion ICommandCustomShortcutDisplayString
	}

	[Category(@"Ansicht\ZoomExt")]
	[Common.CommandSupport.CommandOrdinal(340)]
	public class CommandZoomSelection : MapViewCommand
	{
		#region Template
		public CommandZoomSelection(IContainer c)  : base(c, MapView_Command_Resources.CommandZoomSelection_Text)
		{ }
		protected override Common.UIElements.Keys DefaultShortcutKeys { get => (Common.UIElements.Keys)(Common.UIElements.Keys.Control | Common.UIElements.Keys.M); }
		protected override string GetXamlImageContent() => Common.Resources.ZoomSelection;
		#endregion Template

		#region Execute/Check/Available
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			MapContainer.Focus();
			// Zooming to the selection is left entirely to the current zoom object; this command
			// only focuses the container, refreshes and updates the toolbar.
			GetCurrentZoomObject().ZoomSelection();
			MapContainer.Refresh(true);
			MapView.UpdateToolBar();
		}
		#endregion Execute/Check/Available
	}
}
