/*
 * Two property grids. AutoDisposePropertyGrid disposes its selected objects once, and only when it
 * owns them. SurrogateHolderPropertyGrid can supervise one windowless component. It listens to
 * that component's location, measurement-scale and viewport events and merges them into one
 * deferred background check. The check refreshes the grid when the component's cm-per-coordinate
 * scale has really changed. Each row edit is wrapped in a single action on the shown components'
 * host. Setting SupervisedComponent detaches the old handlers before attaching new ones, and
 * Dispose clears supervision so no handler stays subscribed.
 */
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls
{
	public class AutoDisposePropertyGrid : Common.Controls.PropertyEditors.CommitablePropertyGrid
	{
		public AutoDisposePropertyGrid()
		{ }
		public AutoDisposePropertyGrid(bool ownsSelectedObjects) : this()
		{
			OwnsSelectedObjects = ownsSelectedObjects;
		}
		public bool OwnsSelectedObjects { get; set; }
		bool _disposed;
		protected override void Dispose(bool disposing)
		{
			// The _disposed test is read before the flag is set, so a second Dispose call does not
			// dispose the selected items again.
			bool doDisposeSelected = !this._disposed && this.OwnsSelectedObjects;
			this._disposed = true;
			if (doDisposeSelected)
			{
				if (SelectedObjects != null)
				{
					foreach (var item in SelectedObjects)
					{
						(item as IDisposable)?.Dispose();
					}
				}
			}
			base.Dispose(disposing);
		}
	}

	public class SurrogateHolderPropertyGrid : AutoDisposePropertyGrid
	{
		public SurrogateHolderPropertyGrid()
		{
			Init();
		}
		public SurrogateHolderPropertyGrid(IEnumerable objs) : this()
		{
			this.AutoSelectSupervisedComponent(objs);
			// Only WindowlessComponent items are kept for WriteValue; with null objs the empty
			// array stays.
			_shown = objs?.OfType<WindowlessComponent>().ToArray() ?? _shown;
		}
		WindowlessComponent[] _shown = new WindowlessComponent[0];
		private void Init()
		{
			this.PropertySort = PropertySort.Categorized;
		}
		bool _disposed;
		protected override void Dispose(bool disposing)
		{
			_disposed = true;
			this.SupervisedComponent = null;
			base.Dispose(disposing);
		}
		WindowlessComponent _wc;
		public WindowlessComponent SupervisedComponent
		{
			get { return _wc; }
			set
			{
				// A pending check would run against the component being replaced, so it is taken
				// out of the deferred queue.
				if (checkMeasurementChangedEnqueued)
				{
					BriveVik.Common.Deferrer.RemoveDeferredAction(CheckMeasurementChanged);
					checkMeasurementChangedEnqueued = false;
				}
				// zc is taken from the old component before _wc is overwritten, so the old
				// viewport handler can still be removed.
				WindowlessZoomableContainer zc = _wc as WindowlessZoomableContainer;
				if (_wc != null)
				{
					// The static count spans all grids and counts live supervisions; the assertion
					// below fires once 12 or more are open at the same time.
					--GlobalSupervisionCount;
					this._wc.LocationChanged -= Wc_LocationChanged;
					this._wc.MeasurementScaleChanged -= Wc_MeasurementScaleChanged;
				}
				if (zc != null)
				{
					zc.ViewportChanged -= Wcon_ViewportChanged;
				}
				_wc = value;
				zc = _wc as WindowlessZoomableContainer;
				if (zc != null)
				{
					zc.ViewportChanged += Wcon_ViewportChanged;
				}
				if (_wc != null)
				{
					++GlobalSupervisionCount;
					this._wc.LocationChanged += Wc_LocationChanged;
					this._wc.MeasurementScaleChanged += Wc_MeasurementScaleChanged;
					// The baseline scale is taken here, so the first deferred check compares
					// against the component's state at the time of attaching.
					this.LastMeasurementScale = _wc.GetCmPerCoord();
				}
				TraceHelper.Assert(GlobalSupervisionCount < 12);
			}
		}
		/// <summary>
		/// Select a member of the list of selected objects as supervised object if it is the only one, returning true on success.
		/// </summary>
		public bool AutoSelectSupervisedComponent(IEnumerable objs)
		{
			// Count() walks the whole sequence, and exactly one item is required. A single item
			// that is not a WindowlessComponent sets SupervisedComponent to null, which also drops
			// any earlier one, and returns false.
			if (objs == null || objs.Cast<object>().Count() != 1)
			{
				return false;
			}
			this.SupervisedComponent = objs.Cast<object>().FirstOrDefault() as WindowlessComponent;
			return this.SupervisedComponent != null;
		}
		private static int GlobalSupervisionCount;
		/// <summary>
		/// A row's edit is one action on the shown components' host, as the components' own editors make theirs.
		/// </summary>
		protected override void WriteValue(Action write)
		{
			WriteAsOneAction(_shown, write);
		}
		internal static void WriteAsOneAction(WindowlessComponent[] shown, Action write)
		{
			// The host comes from the first shown component's Control. If none is shown or it is
			// not an IInteractiveWindowlessHost, write runs without an action bracket; the finally
			// still closes a begun action if write throws.
			var host = shown.Select(c => c.Control).FirstOrDefault() as IInteractiveWindowlessHost;
			host?.BeginComponentAction(string.Format(BriveVik.WindowlessComponents.Special.Properties.Resources.AenderungAn0, string.Join(", ", shown.Select(c => c.Caption))));
			try
			{
				write();
			}
			finally
			{
				host?.EndComponentAction();
			}
		}
		private void Wc_MeasurementScaleChanged(object sender, EventArgs e)
		{
			PrepareCheckMeasurementChanged();
		}
		private void Wc_LocationChanged(object sender, EventArgs e)
		{
			PrepareCheckMeasurementChanged();
		}
		private void Wcon_ViewportChanged(object sender, EventArgs e)
		{
			PrepareCheckMeasurementChanged();
		}
		bool checkMeasurementChangedEnqueued;
		/// <summary>
		/// Any number of events before the deferred run produce a single CheckMeasurementChanged,
		/// and none is queued after disposal.
		/// </summary>
		private void PrepareCheckMeasurementChanged()
		{
			if (this.checkMeasurementChangedEnqueued || _disposed)
			{
				return;
			}
			this.checkMeasurementChangedEnqueued = true;
			BriveVik.Common.Deferrer.EnqueueDeferredAction(CheckMeasurementChanged, Deferrer.Priority.Background);
		}
		private float LastMeasurementScale { get; set; }
		private void CheckMeasurementChanged()
		{
			// The flag is cleared first, so later events can queue a new check even when this one
			// returns early.
			checkMeasurementChangedEnqueued = false;
			if (this.SupervisedComponent == null || this.SupervisedComponent.IsDisposed || this.SupervisedComponent.Deleted || this.SupervisedComponent.Control == null || _disposed)
			{
				return;
			}
			var currentScale = this.SupervisedComponent.GetCmPerCoord();
			if (currentScale == this.LastMeasurementScale)
			{
				return;
			}
			// With both scales non-zero, a ratio within 0.1% is ignored. For example, last 2.0 and
			// current 2.001 give f ≈ 0.9995, so there is no refresh and LastMeasurementScale stays
			// 2.0, and slow drift adds up until it passes the tolerance. A zero on either side
			// always refreshes.
			if (currentScale != 0f && this.LastMeasurementScale != 0f)
			{
				var f = this.LastMeasurementScale / currentScale;
				if (f > .999f && f < 1.001f)
				{ 
					//Tolerances
					return;
				}
			}
			this.Refresh();
			this.LastMeasurementScale = currentScale;
		}


	}
}
