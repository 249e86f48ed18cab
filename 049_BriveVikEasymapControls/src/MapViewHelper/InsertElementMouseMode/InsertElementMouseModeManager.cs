/*
 * Drives one insert-element session on a map view. BeginMode creates an InsertElementMouseMode,
 * subscribes to the view's container property changes, installs the mode as the edit mode and
 * listens for its Finished event. A SelectionTarget change on that container clears the edit mode
 * and force-finishes the mode. The Finished handler then removes both subscriptions and forgets
 * the view. Clicks go to the ClickHandler delegate, and by default a click is allowed only over a
 * visible GeographicArea that passes IsMapAllowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.Controls.MapViewHelper.InsertElementMouseMode {
	using WindowlessComponents = global::BriveVik.WindowlessComponents;
	public abstract class InsertElementMouseModeManager {
		/// <summary>
		/// The view captured at BeginMode is kept for unsubscribing, because CurrentMapView calls
		/// GetCurrentMapView again on every access.
		/// </summary>
		private MapView m_usedMapView;
		protected abstract MapView GetCurrentMapView();
		public InsertElementMouseModeManager() {
		}

		public void BeginMode() {
			InsertElementMouseMode mouseMode = new InsertElementMouseMode(this);
			m_usedMapView = CurrentMapView;
			m_usedMapView.MapContainer.PropertyChanged += MapContainer_PropertyChanged;
			m_usedMapView.MouseModeManager.EditMode = mouseMode;
			mouseMode.Finished += mouseMode_Finished;
		}
		public Drawing.IImage CursorImage { get; set; }
		public string CursorText { get; set; }

		public MapView CurrentMapView => GetCurrentMapView();

		/// <summary>
		/// Depth-first hit test: it yields nothing when the point is outside the container or the
		/// container is hidden. A GeographicArea is yielded itself without descending, and only
		/// children that are containers are searched, in the order GetChildsAt returns them.
		/// </summary>
		private IEnumerable<WindowlessComponents.Special.Predefined.GeographicArea> EnumMapsAt(WindowlessComponents.WindowlessContainer wcon, WindowlessComponents.HitTestArgs args) {
			if (!wcon.ScaledLocation.Contains(args.Point)) yield break;
			if (!wcon.Visible) yield break;
			if (wcon is WindowlessComponents.Special.Predefined.GeographicArea) {
				yield return wcon as WindowlessComponents.Special.Predefined.GeographicArea;
				yield break;
			}
			// The children are hit-tested in this container's coordinates; the arguments are then
			// moved once into its child space for descending, and finally restores them even if
			// enumeration stops early.
			var childs = wcon.GetChildsAt(args);
			args.Transform(wcon, WindowlessComponents.TransformMethod.ToChilds);
			try {
				foreach (var child in childs) {
					if (child is WindowlessComponents.WindowlessContainer) {
						foreach (var gaChild in EnumMapsAt(child as WindowlessComponents.WindowlessContainer, args)) {
							yield return gaChild;
						}
					}
				}
			} finally {
				args.Retransform();
			}
		}
		protected virtual bool IsMapAllowed(WindowlessComponents.Special.Predefined.GeographicArea ga) => true;
		public WindowlessComponents.Special.Predefined.GeographicArea GetMapFromPoint(Drawing.PointF ptRoot) {
			if (CurrentMapView == null) return null;
			var args = new WindowlessComponents.HitTestArgs(ptRoot, WindowlessComponents.HitTestAccuracy.Default);
			// FirstOrDefault stops the enumeration after the first hit, which runs the finally
			// block in EnumMapsAt and restores the arguments.
			var ret = EnumMapsAt(CurrentMapView.MapContainer.Root, args).FirstOrDefault();
			if (ret == null) return null;
			// Only the first area found is checked, so a rejected area makes the result null
			// instead of continuing to areas behind it.
			if (!IsMapAllowed(ret)) return null;
			return ret;
		}

		private void mouseMode_Finished(object sender, EventArgs e) {
			InsertElementMouseMode im = sender as InsertElementMouseMode;
			// Senders that are not an InsertElementMouseMode are ignored and keep their
			// subscriptions.
			if (im == null) return;
			im.Finished -= mouseMode_Finished;
			m_usedMapView.MapContainer.PropertyChanged -= MapContainer_PropertyChanged;
			m_usedMapView = null;
		}
		private void MapContainer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			if (e.PropertyName == "SelectionTarget") {
				HandleAfterSelectionTargetChanged(sender as WindowlessComponents.WindowlessHostControl);
			}
		}
		private void HandleAfterSelectionTargetChanged(WindowlessComponents.WindowlessHostControl whc) {
			if (whc == null) return;
			if (m_usedMapView == null) return;
			// Selection changes on any container other than the one captured at BeginMode are
			// ignored.
			if (whc != m_usedMapView.MapContainer) return;
			var im = m_usedMapView.MouseModeManager.EditMode as InsertElementMouseMode;
			if (im == null) return;
			// The edit mode is cleared before ForceFinish, so the Finished handler runs once the
			// mode is no longer active.
			m_usedMapView.MouseModeManager.EditMode = null;
			im.ForceFinish();
		}
		public Func<Drawing.PointF, bool> ClickHandler { get; set; }
		internal bool OnClick(Drawing.PointF fpt) {
			if (ClickHandler == null) return false;
			return ClickHandler(fpt);
		}
		/// <summary>
		/// Subclasses can override this; the default allows a click wherever GetMapFromPoint finds
		/// a permitted map.
		/// </summary>
		protected virtual bool OnCheckClickAllowed(Drawing.PointF pt) => GetMapFromPoint(pt) != null;
		internal bool IsClickAllowed(Drawing.PointF pt) => OnCheckClickAllowed(pt);
	}
}
