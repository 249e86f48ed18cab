/*
 * Stands in for a windowless host without owning a window. It keeps a list of attached WinForms
 * controls, one of them current, and sends painting, graphics creation, coordinate conversion and
 * service lookups through that current control. Layout is lazy: InvalidateLayout sets a flag that
 * hit-testing consumes through DoPerformLayout, and Draw does too when its arguments ask for it.
 * Mouse events are hit-tested against Root and dispatched as messages, with MouseActivate and
 * MouseLeave tracking kept in _LastObjectList. Selection, highlighting and drag-and-drop do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using Drawing2D = BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents;
using GDI=System.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.ControlUI.WindowlessHost {

	public class WindowlessComponentHostProxy : LTContainer, IInteractiveWindowlessHost {

		public bool EnablePaint {
			get;
			set;
		} = true;

		public Pen HighlightPen {
			get;
			set;
		} = WindowlessHostControl.DefaultHighlightPen;

		public SelectedObjectsCollection SelectedObjects {
			get;
		} = new SelectedObjectsCollection();

		public SelectedObjectsCollection HighlightedObjects {
			get;
		} = new SelectedObjectsCollection();

		public bool AllowMultiHighlight {
			get;
			set;
		} = true;

		public IDrawingFactory DrawingFactory {
			get;
		} = WinformsFactory.Default;
		public WindowlessComponentHostProxy() {
			// Root is created with this proxy as its host, and measurements default to it until
			// MeasurementTarget is reassigned.
			Root = new WindowlessRoot(this);
			MeasurementTarget = Root;
		}

		public Control CurrentControl {
			get;
			protected set;
		}

		public WindowlessComponent CurrentWindowlessComponent {
			get;
			set;
		}

		public WindowlessZoomableContainer ZoomTarget {
			get;
			set;
		}

		public WindowlessZoomableContainer DefaultZoomTarget => null;

		public bool DrawSelection {
			get;
			set;
		}

		public bool DrawHighlight {
			get;
			set;
		}

		public WindowlessComponent ActiveComponent {
			get;
			set;
		}

		public WindowlessComponent CapturedComponent {
			get;
			set;
		}

		public WindowlessComponent CurrentDragDropTarget {
			get;
			set;
		}

		public List<ProcessMessageHandler> MessageHandlers => new List<ProcessMessageHandler>();

		public bool ShowWorkspace {
			get;
			set;
		}

		public IMeasurementComponent MeasurementTarget {
			get;
			set;
		}

		public WindowlessRoot Root {
			get;
			private set;
		}

		public Rectangle Bounds {
			get;
			set;
		}

		public bool LockSelectionTarget {
			get;
			set;
		}

		public WindowlessContainer SelectionTarget {
			get;
			set;
		}

		#region WindowlessHostControl

		public event EventHandler StructureChanged;

		public event LTComponentChangedEventHandler ComponentChanged;

		public event ComponentActionEventHandler ComponentActionStarted;

		public event PaintEventHandlerF CustomPaint;

		public event EventHandler SelectionStateChanged;

		/// <summary>
		/// Attached controls in attach order; invalidation and refresh go to all of them, while
		/// graphics and coordinates use only CurrentControl.
		/// </summary>
		protected List<Control> _Controls = new List<Control>();
		/// <summary>
		/// Duplicates are ignored, but the control still becomes current even if it was already
		/// attached.
		/// </summary>
		public void AttachControl(Control ctl) {
			if (!_Controls.Contains(ctl)) {
				_Controls.Add(ctl);
			}
			SetControlActive(ctl);
		}
		/// <summary>
		/// If the current control is removed, the first remaining control becomes current, or null
		/// when none is left.
		/// </summary>
		public bool DetachControl(Control ctl) {
			var result = _Controls.Remove(ctl);
			if (CurrentControl == ctl) {
				SetControlActive(_Controls.FirstOrDefault());
			}
			return result;

		}
		public void SetControlActive(Control ctl) {
			CurrentControl = ctl;
		}

		#endregion WindowlessHostControl

		public bool ShouldPerformLayout => _LayoutInvalidated;

		#region InvalidateX

		protected bool _LayoutInvalidated;
		/// <summary>
		/// Nesting counter for DisableInvalidate and EnableInvalidate; Invalidate does nothing
		/// while it is above zero.
		/// </summary>
		int _InvalidateSuspended;

		public void InvalidateLayout() {
			_LayoutInvalidated = true;
		}

		public bool IsPerformingLayout {
			get;
			private set;
		}

		/// <summary>
		/// Returns false when no layout is pending. Otherwise it runs up to three passes while
		/// layout keeps getting invalidated. For example, if the first Root.PerformLayout calls
		/// InvalidateLayout again, a second pass runs; if that one stays clean, the loop stops.
		/// </summary>
		public bool DoPerformLayout() {
			if(!_LayoutInvalidated) {
				return false;
			}
			var countPasses = 0;
			IsPerformingLayout = true;
			try {
				while(_LayoutInvalidated && (countPasses < 3)) { //3 Durchläufe
					_LayoutInvalidated = false;
					countPasses++;
					Root.PerformLayout();
				}
				TraceHelper.Assert(!_LayoutInvalidated,"Bei der Aktion PerformLayout ist erneut InvalidateLayout aufgerufen worden. [02]",false);
			} finally {
				_LayoutInvalidated = false;
				IsPerformingLayout = false;
			}
			return true;
		}

		#endregion InvalidateX

		public void BeginComponentAction(string description) {
			ComponentActionStarted?.Invoke(ComponentAction.Begin, description);
		}
		public void CancelComponentAction() {
			ComponentActionStarted?.Invoke(ComponentAction.Cancel, string.Empty);
		}
		public void EndComponentAction() {
			ComponentActionStarted?.Invoke(ComponentAction.End, string.Empty);
		}

		IGraphics IWindowlessHost.CreateGraphics() {
			if(CurrentControl==null) {
				TraceHelper.Assert(false,"Kann während des Undos passieren",false);
				return BriveVik.Drawing.Factories.Instance.CreateGraphics();
			} else {
				// Without a current control, a factory graphics object is returned instead of one
				// tied to a window.
				var gDi=CurrentControl.CreateGraphics();
				var g2=new WFGraphics(gDi);
				return g2;
			}
		}

		SizeF IWindowlessHost.GetOutputResolution() {
			// Resolution is read from the logical DPI of a temporary graphics object of the
			// current control; that object is disposed before returning.
			using(var gDi=CurrentControl.CreateGraphics()) {
				using(var g2=new WFGraphics(gDi)) {
					var res=g2.GetResolutionInformation();
					return new SizeF(res.LogicalDpiX,res.LogicalDpiY);
				}
			}
		}

		public IServiceProvider ServiceProvider {
			get;
			set;
		}

		/// <summary>
		/// Control and IWin32Window both map to CurrentControl and IWindow maps to its wrapper; any
		/// other type goes to ServiceProvider, or yields null when none is set.
		/// </summary>
		public object GetService(Type serviceType) {
			if((serviceType==typeof(Control))||(serviceType==typeof(IWin32Window))) {
				return CurrentControl;
			}
			if(serviceType==typeof(IWindow)) {
				return CurrentControl.ToIWindow();
			}
			if(ServiceProvider!=null) {
				return ServiceProvider.GetService(serviceType);
			}
			return null;
		}


		#region interface IInteractiveWindowlessHost

		public void DeselectAll() {
		}

		/// <summary>
		/// The proxy keeps no selection, like DeselectAll.
		/// </summary>
		public void SelectRange(WindowlessComponent[] range) {
		}

		public void SelectRange(IEnumerable<WindowlessComponent> range) {
		}

		/// <summary>
		/// The proxy starts no drag operations of its own.
		/// </summary>
		public DragDropEffects DoDragDrop(IEnumerable<WindowlessComponent> wcs, Func<WindowlessComponent, SizeF> getOffsetSize) {
			return DragDropEffects.None;
		}

		public WindowlessComponentFactory Factory {
			get;
			set;
		}

		public void CheckReleaseTemporaryObjects() {
			Root?.CheckReleaseTemporaryObjects();
		}

		/// <summary>
		/// Coordinates refer to the current control.
		/// </summary>
		public GDI::Point PointToClient(GDI::Point p) {
			return CurrentControl.PointToClient(p);
		}

		public GDI::Point PointToScreen(GDI::Point p) {
			return CurrentControl.PointToScreen(p);
		}

		#endregion interface IInteractiveWindowlessHost

		#region interface IWindowlessHost

		public void Draw(PaintArgs e) {
			if(IsDisposed) {
				return;
			}
			// Layout runs before drawing only when the paint arguments request it.
			if(e.PerformLayout) {
				DoPerformLayout();
			}
			Root.Draw(e);
			var gdi=e.Graphics.ToGDI();
			// CustomPaint gets GDI+ graphics and the clip bounds rounded outward to whole pixels
			// by Ceiling.
			CustomPaint?.Invoke(this,new PaintEventArgsF(new PaintEventArgs(gdi,GDI::Rectangle.Ceiling(gdi.ClipBounds))));
		}

		public void DrawHighlights(PaintArgs e) {
		}

		public void DrawSelections(PaintArgs e) {
		}

		public void GetAt(WindowlessContainer container, GetAtEventArgs e) {
			// Layout is brought up to date first, so hit-testing sees current bounds.
			DoPerformLayout();
			container.GetAt(e);
		}

		public void Invalidate() {
			if(_InvalidateSuspended>0) {
				return;
			}
			foreach(var ctl in _Controls) {
				ctl?.Invalidate();
			}
		}

		/// <summary>
		/// The rectangle is not used; every attached control is invalidated whole, subject to the
		/// suspension counter.
		/// </summary>
		public void Invalidate(Rectangle rect) {
			Invalidate();
		}

		public void InvalidateExtra(Drawing2D.ParallelogramF par) {
			Invalidate();
		}

		public void DisableInvalidate() {
			_InvalidateSuspended++;
		}

		public void EnableInvalidate() {
			_InvalidateSuspended--;
		}

		public void RaiseSelectionStateChangedEvent() {
			SelectionStateChanged?.Invoke(this, EventArgs.Empty);
		}
		/// <summary>
		/// Unlike the parameterless overload, this one first raises Changed with the TemporaryData
		/// category.
		/// </summary>
		public void RaiseSelectionStateChangedEvent(SelectionStateChangedArgs args) {
			RaiseChanged(ChangeCategory.TemporaryData);
			SelectionStateChanged?.Invoke(this,args);
		}

		/// <summary>
		/// Refresh ignores the suspension counter and repaints each attached control at once.
		/// </summary>
		public void Refresh() {
			foreach(var ctl in _Controls) {
				ctl.Refresh();
			}
		}

		public void Refresh(bool sofort) {
			Refresh();
		}

		public void ResetHighlighting() {
		}

		/// <summary>
		/// The args are set up for the target and restored in finally, so the same args object can
		/// be passed on to the next component.
		/// </summary>
		public void SendMessage(WindowlessComponent target,MessageTypes messageType,WindowlessComponentEventArgs args) {
			args.Transform(target,TransformMethod.Setup);
			try {
				target.DispatchMessage(messageType,args);
			} finally {
				args.Retransform();
			}
		}

		/// <summary>
		/// Hit-tests pt against Root. For MouseMove with previous hits {A,B} and current hits
		/// {B,C}, A gets MouseLeave, C gets MouseActivate, and B and C then get MouseMove.
		/// </summary>
		public void SendMessage(MessageTypes messageType,WindowlessComponentEventArgs we,PointF pt) {
			var wp=new GetAtEventArgs(we,pt,messageType,false,false);
			GetAt(Root,wp);
			if(messageType==MessageTypes.MouseMove&&_LastObjectList!=null) {
				foreach(var comp in _LastObjectList.Except(wp.Objects)) {
					SendMessage(comp,MessageTypes.MouseLeave,we);
				}
			}
			if(messageType==MessageTypes.MouseMove) {
				var newObjs=wp.Objects.Except(_LastObjectList??new List<WindowlessComponent>()).ToList();
				foreach(var wc2 in newObjs) {
					SendMessage(wc2,MessageTypes.MouseActivate,we);
				}
				_LastObjectList=wp.Objects.ToList();
			}

			var wpCount=0;
			foreach(var comp in wp.Objects) {
				// Only the root or components with a parent get the message; hits without a parent
				// are counted and skipped.
				if((comp.Parent!=null)||(comp is WindowlessRoot)) {
					SendMessage(comp,messageType,we);
				} else {
					wpCount++;
				}
			}
		}

		/// <summary>
		/// Sends MouseLeave to every component from the last hit test. Clearing the list afterwards
		/// makes the next move treat all hits as new and send MouseActivate to each.
		/// </summary>
		private void SendLeaveMessageForAll(EventArgs e) {
			if(_LastObjectList==null) {
				return;
			}
			foreach(var comp in _LastObjectList) {
				SendMessage(comp,MessageTypes.MouseLeave,new WindowlessComponentEventArgs(e));
			}
			_LastObjectList=null;
		}

		List<WindowlessComponent> _LastObjectList;

		public void SetDirty() {
			Invalidate();
		}

		public void SetDirty(Drawing2D.ParallelogramF par) {
			// The parallelogram's bounds are truncated to a rectangle, but Invalidate(Rectangle)
			// repaints the attached controls whole.
			Invalidate(par.Bounds.Truncate());
		}

		#endregion interface IWindowlessHost

		#region Mousehandling

		public void HandleMouseClick(object sender,MouseEventArgs me) {
			// Client coordinates from the control are used directly as the float hit point.
			var args=new MouseEventArgsF(me,new PointF(me.X,me.Y));
			SendMessage(MessageTypes.MouseClick,args,args.Point);
		}

		public void HandleMouseMove(object sender,MouseEventArgs e) {
			var mouseArgs=new MouseEventArgsF(e,new PointF(e.X,e.Y));
			SendMessage(MessageTypes.MouseMove,mouseArgs,new PointF(e.X,e.Y));
		}

		public void HandleMouseLeave(object sender,EventArgs e) {
			SendLeaveMessageForAll(e);
			Invalidate();
		}


		#endregion Mousehandling

		#region INotifyPropertyChanged/INotifyPropertyChanging

		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region IDisposable

		/// <summary>
		/// Drops references to controls and components and removes all event subscribers before the
		/// base disposal, so the proxy no longer holds on to its attached controls.
		/// </summary>
		public override void Dispose() {
			CurrentControl=null;
			CurrentWindowlessComponent=null;
			_Controls.Clear();
			MessageHandlers?.Clear();
			ActiveComponent=null;
			CapturedComponent=null;
			CurrentDragDropTarget=null;
			StructureChanged=null;
			ComponentChanged=null;
			ComponentActionStarted=null;
			CustomPaint=null;
			SelectionStateChanged=null;
			PropertyChanging=null;
			PropertyChanged=null;
			MeasurementTarget=null;
			base.Dispose();
		}

		#endregion
	}
}
