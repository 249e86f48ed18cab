/*
 * Handles hovering, dragging, resizing, keyboard nudging and in-place editing of the components
 * selected in a windowless host. Host selection, property and paint events only mark the cached
 * selection list as stale, and the list is rebuilt lazily just before painting. A mouse down
 * hit-tests the cached selection through shared per-type handlers, then creates a fresh handler
 * for each selected component to track the drag. Mouse moves feed those handlers, and the mouse up
 * commits them inside one host component action. An editing control can be opened by a qualifying
 * mouse down or a delayed single click; it is closed and reopened when the zoom or scroll position
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents.Editor;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using BriveVik.Services;
using BriveVik.WindowlessComponents.Special.Mouse.SelectionMode;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Resources = BriveVik.WindowlessComponents.Special.Properties.Resources;

namespace BriveVik.WindowlessComponents.Special.Mouse.Selektion
{
    /// <summary>
    /// Dieser Mousemode managt das überfahren bzw ziehen auf selektierten WindowlessComponenten im WindowlessHost.
    /// </summary>
    public sealed class SelectionMouseMode : BaseMouseMode, IDisposable, IStatusReporter
    {
        /// <summary>
        /// Shared fallback handlers that GetStaticHandler returns for types without a handler
        /// attribute; the linear one serves ILinearComponent types. Dispose asserts that neither
        /// still holds a component.
        /// </summary>
        private static SizeSelectionHandler staticSelHandler = new SizeSelectionHandler();
        private static LinearSizeSelectionHandler staticSelLinearHandler = new LinearSizeSelectionHandler();

        /// <summary>
        /// Union of the selected components' bounds in host coordinates, rounded up with Ceiling;
        /// written by UpdateSelectedObjectList and host_Paint.
        /// </summary>
        private Rectangle m_CurrentBounds;
        /// <summary>
        /// Dirty flag set by InvalidateSelectedObjectList and consumed by
        /// ValidateSelectedObjectList, so several selection changes between paints cost only one
        /// rebuild.
        /// </summary>
        private bool _ObjectListInvalidated;
        /// <summary>
        /// CurrentBounds shifted by the drag distance, or Empty when no drag position was given to
        /// FireSelectionRectangleChanged.
        /// </summary>
        private Rectangle m_MovingBounds;
        private Cursor currentCursor;
        private int IconSize = SizeSelectionHandler.DefaultIconSize;
        /// <summary>
        /// Snapshot of Host.SelectedObjects, refreshed only when the list is validated; hit
        /// testing, painting, key handling and status all iterate this snapshot.
        /// </summary>
        private IEnumerable<WindowlessComponent> selectedObjects = new List<WindowlessComponent>();
        /// <summary>
        /// Union of the frames drawn by the last host_Paint; the next rebuild invalidates this area
        /// so the old frames get erased.
        /// </summary>
        private RectangleF lastRect = RectangleF.Empty;
        /// <summary>
        /// Client point of the last handled left mouse down; used for click detection at mouse up
        /// and as the origin of the MovingBounds offset.
        /// </summary>
        private Point m_startPoint;
        private bool m_MouseDownHandled;
        private IWindowlessComponentEditingControl m_WindowlessComponentEditingControl;
        /// <summary>
        /// The edited component's CompositeTransform as last seen; UpdateEditingControl compares it
        /// with the current transform to detect zoom or scroll changes.
        /// </summary>
        private Matrix m_WindowlessComponentEditingControlWcCreationMatrix;
        /// <summary>
        /// Point of a click that waits out the double-click time; Empty means no pending click, and
        /// every handled left mouse down clears it.
        /// </summary>
        private Point _ptStartSingleClick;
        /// <summary>
        /// Mouse-down point that stays set only while the pointer remains within click tolerance;
        /// it is cleared on larger moves, when a mouse down closes an editor, and at the end of
        /// every mouse up.
        /// </summary>
        private Point _ptDownMoved;
        /// <summary>
        /// Set by a double click so that the following mouse up is swallowed instead of committing
        /// a drag or scheduling a single click.
        /// </summary>
        private bool m_AfterDoubleClick;
        /// <summary>
        /// Set when a key down was consumed, so that the matching KeyPress or KeyUp is consumed as
        /// well.
        /// </summary>
        private bool m_HandledKeyDown;
        /// <summary>
        /// Per-component handlers of the drag in progress; null means no drag, and mouse move,
        /// mouse up and GetCurrentAuxiliaries all branch on that.
        /// </summary>
        private List<ISizeSelectionHandler> overControl;

        // For Shift mode change detecting.
        private bool m_bShiftPressedLast;

        /// <summary>
        /// Subscribes to the host's events right away; Dispose undoes this through DetachHost.
        /// </summary>
        public SelectionMouseMode(WindowlessHostControl host) : base(host)
        {
            this.AttachHost();
        }

        private void AttachHost()
        {
            if (this.Host == null)
                return;

            // These three subscriptions must stay in step with the removals in DetachHost,
            // otherwise the host's event lists keep this mode reachable after Dispose.
            this.Host.SelectionStateChanged += this.host_SelectionStateChanged;
            this.Host.PropertyChanged += this.host_PropertyChanged;
            this.Host.BeforePaintContent += this.host_BeforePaintContent;
        }

        private void DetachHost()
        {
            if (this.Host == null)
                return;

            this.Host.SelectionStateChanged -= this.host_SelectionStateChanged;
            this.Host.PropertyChanged -= this.host_PropertyChanged;
            this.Host.BeforePaintContent -= this.host_BeforePaintContent;
        }

        /// <summary>
        /// Defers the actual rebuild: the invalidation makes the host paint, and BeforePaintContent
        /// or host_Paint then calls ValidateSelectedObjectList.
        /// </summary>
        public void InvalidateSelectedObjectList()
        {
            _ObjectListInvalidated = true;
            if (this.Host != null)
                this.Host.Invalidate();
        }

        private void ValidateSelectedObjectList()
        {
            if (_ObjectListInvalidated)
            {
                _ObjectListInvalidated = false;
                this.UpdateSelectedObjectList(null);
            }
        }

        /// <summary>
        /// Rebuilds the cached selection and CurrentBounds. An open editor is synced and closed
        /// first, because the selection it was opened for may have changed. The bounds are the
        /// union of each selected component's ScaledLocation in SelectionTarget space, mapped to
        /// host coordinates by the target's CompositeTransform. For example, bounds (0,0,10,10) and
        /// (20,5,10,10) unite to (0,0,30,15); with a pure scale of 2 that gives (0,0,60,30).
        /// </summary>
        private void UpdateSelectedObjectList(WindowlessContainer wc)
        {
            {
                if (m_WindowlessComponentEditingControl != null)
                {
                    UpdateEditingControl();
                    DeinitializeEditingControl();
                }

                if (this.Host == null)
                    return;

                this.selectedObjects = this.Host.SelectedObjects;
                // Erases the frames painted for the previous selection, since the new selection
                // may not cover them.
                if (!lastRect.IsEmpty)
                    this.Host.Invalidate(new System.Drawing.Rectangle((int)lastRect.X, (int)lastRect.Y, (int)lastRect.Width, (int)lastRect.Height));

                if (this.Host.SelectionTarget == null)
                    return;

                RectangleF selRect = RectangleF.Empty;
                foreach (WindowlessComponent wlc in this.selectedObjects)
                {
                    ParallelogramF scaledLoc = wlc.ScaledLocation;
                    if (scaledLoc != null)
                    {
                        RectangleF scaledLocationBounds = scaledLoc.Bounds;
                        // Every selected object must be a direct child of SelectionTarget; any
                        // other state is treated as corrupt and throws.
                        if (wlc.Parent != this.Host.SelectionTarget)
                            throw new Exception("Invalid Selection State: Selected Object not child of SelectionTarget.");

                        // The first bounds seed the union, because RectangleF.Union with an empty
                        // rectangle would stretch the result to the origin.
                        if (selRect.IsEmpty)
                            selRect = scaledLocationBounds;
                        else
                            selRect = RectangleF.Union(selRect, scaledLocationBounds);
                    }
                }

                Matrix wcTransform = this.Host.SelectionTarget.CompositeTransform;
                if (wcTransform != null)
                {
                    Rectangle ceiling = selRect.TransformRect(wcTransform).Ceiling();
                    m_CurrentBounds = ceiling;
                    this.Host.Invalidate(ceiling.ToGDI());

                    // Point.Empty resets MovingBounds to Empty before listeners are notified.
                    FireSelectionRectangleChanged(Point.Empty);
                }
            }
        }

        public Rectangle CurrentBounds
        {
            get { return m_CurrentBounds; }
        }

        public Rectangle MovingBounds
        {
            get { return m_MovingBounds; }
        }

        #region host_SelectionStateChanged und member

        /// <summary>
        /// Any selection change only marks the list stale; the rebuild happens on the next paint.
        /// </summary>
        private void host_SelectionStateChanged(object sender, EventArgs e)
        {
            WindowlessComponent wc = sender as WindowlessComponent;
            InvalidateSelectedObjectList();
        }

        private void host_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a new SelectionTarget matters here, because the selection and its coordinate
            // space are defined relative to it.
            if (e.PropertyName == "SelectionTarget")
            {
                InvalidateSelectedObjectList();
            }
        }

        /// <summary>
        /// Runs before the host paints its content, so frames are drawn from a fresh list and a
        /// zoom or scroll since the last paint relocates the editor.
        /// </summary>
        private void host_BeforePaintContent(object sender, EventArgs e)
        {
            ValidateSelectedObjectList();
            if (m_WindowlessComponentEditingControl != null)
                UpdateEditingControl();
        }

        #endregion

        #region Cursor
        public override Cursor Cursor
        {
            get { return currentCursor; }
        }

        private void SetCursor(Cursor c)
        {
            currentCursor = c;
        }

        /// <summary>
        /// Corners map to diagonal sizing cursors and edge midpoints to horizontal or vertical
        /// ones. Line endpoints and Move use SizeAll, Rotate uses the handler's rotation cursor,
        /// and anything else the default cursor.
        /// </summary>
        private void SetCursor(SizeMode mode)
        {
            switch (mode)
            {
                case SizeMode.Move: SetCursor(Cursors.SizeAll); break;
                case SizeMode.none: SetCursor(Cursors.Default); break;
                case SizeMode.LeftTop:
                case SizeMode.RightBottom: SetCursor(Cursors.SizeNWSE); break;
                case SizeMode.RightTop:
                case SizeMode.LeftBottom: SetCursor(Cursors.SizeNESW); break;
                case SizeMode.LeftMiddle:
                case SizeMode.RightMiddle: SetCursor(Cursors.SizeWE); break;
                case SizeMode.MiddleTop:
                case SizeMode.MiddleBottom: SetCursor(Cursors.SizeNS); break;
                case SizeMode.LineStart:
                case SizeMode.LineEnd: SetCursor(Cursors.SizeAll); break;
                case SizeMode.Rotate: SetCursor(SizeSelectionHandler.RotationCursor); break;
                default: SetCursor(Cursors.Default); break;
            }
        }
        #endregion

        private static Dictionary<Type, ISizeSelectionHandler> s_SizeSelectionHandlers = new Dictionary<Type, ISizeSelectionHandler>();
        private static Type s_lastRequestedType = null;
        private static ISizeSelectionHandler s_lastReturnedHandler = null;
        /// <summary>
        /// Returns a shared handler for a component type. The last requested type is cached in one
        /// slot; otherwise the inherited SelectionMouseModeHandlerAttribute is read, with fallback
        /// to the linear or default shared handler. Because these instances are shared, callers set
        /// WindowlessComponent and CurrentBounds before use and clear them afterwards.
        /// CurrentBounds is set on every call, cache hits included.
        /// </summary>
        public static ISizeSelectionHandler GetStaticHandler(Type typeOfWc, IWindowlessComponentEditingControl ec)
        {
            ISizeSelectionHandler result = null;
            // A cache hit skips the reflection lookup and returns the same instance as the
            // previous call.
            if (typeOfWc == s_lastRequestedType)
            {
                result = s_lastReturnedHandler;
            }
            else
            {
                object[] atts = typeOfWc.GetCustomAttributes(typeof(SelectionMouseModeHandlerAttribute), true);
                if (atts != null && atts.GetLength(0) > 0)
                {
                    SelectionMouseModeHandlerAttribute att = (SelectionMouseModeHandlerAttribute)atts[0];
                    // One handler is created per HandlerType and reused by every component type
                    // whose attribute names that handler type.
                    if (!s_SizeSelectionHandlers.ContainsKey(att.HandlerType))
                        s_SizeSelectionHandlers.Add(att.HandlerType, att.GetHandler());
                    result = s_SizeSelectionHandlers[att.HandlerType];
                }
                if (result == null)
                {
                    // Without an attribute handler, types that MatchType relates to
                    // ILinearComponent get the linear handler and all others the plain one.
                    if (TypeHelpers.MatchType(typeOfWc, typeof(ILinearComponent)))
                    {
                        result = staticSelLinearHandler;
                    }
                    else
                    {
                        result = staticSelHandler;
                    }
                }
            }

            if (result != null)
            {
                if (ec != null)
                {
                    // With an editor open, the handler starts from the editor's rectangle,
                    // otherwise from Empty; GetHit and host_Paint overwrite this for direct
                    // children of SelectionTarget.
                    result.CurrentBounds = ec.EditingControlRectangle;
                }
                else
                {
                    result.CurrentBounds = Rectangle.Empty;
                }
            }

            s_lastRequestedType = typeOfWc;
            s_lastReturnedHandler = result;

            return result;
        }

        /// <summary>
        /// Das erste Objekt <code>oc</code> an der x, y Position die nicht einfach sizing="none" hat.
        /// size ist der Modus in dem die Postion zum Jeweiligen Objekt wäre, dh im Zentrum size.Move
        /// </summary>
        /// <param name="pt">Die Position. Z.B. Die Pos des Mousecursor</param>
        /// <param name="oc">Das erste wc für das pt nicht einfach outside ist</param>
        /// <returns>Die Hitposition</returns>
        private SizeMode GetHit(Point pt, out WindowlessComponent oc)
        {
            oc = null;

            if (Host == null)
                return SizeMode.none;

            SizeMode result;
            WindowlessContainer wc = this.Host.SelectionTarget;
            if (wc == null)
                return SizeMode.none;

            Matrix wcTransform = wc.CompositeTransform;
            // Components are tried in selection order, and the first one whose handler reports
            // anything but none wins.
            foreach (WindowlessComponent wlc in this.selectedObjects)
            {
                if (wlc.IsNullOrDeleted() == false)
                    if (wlc.Deleted == false)
                    {
                        ISizeSelectionHandler handler = GetStaticHandler(wlc.GetType(), m_WindowlessComponentEditingControl);
                        if (handler == null)
                            throw new InvalidOperationException("395209767: GetStaticHandler returned null");

                        ParallelogramF scaledLoc = wlc.ScaledLocation;
                        if (scaledLoc != null)
                        {
                            handler.WindowlessComponent = wlc;
                            if (wlc.Parent == wc)
                                handler.CurrentBounds = scaledLoc.Transform(wcTransform).Bounds.Ceiling();
                            result = handler.HitTest(new Point(pt.X, pt.Y));
                            // Clears the shared handler right after the test, so the static
                            // instance does not keep the component alive; Dispose asserts this.
                            handler.CurrentBounds = Rectangle.Empty;
                            handler.WindowlessComponent = null;
                            // A read-only host never reports a hit, so it shows no sizing cursors
                            // and starts no drag.
                            if (Host.ReadOnly)
                                result = SizeMode.none;

                            if (result != SizeMode.none)
                            {
                                oc = wlc;
                                return result;
                            }
                        }
                    }
            }

            return SizeMode.none;
        }

        protected override void OnMouseDown(MouseEventArgsF e)
        {
            if (this.Host == null)
                return;

            this.m_MouseDownHandled = false;
            if (e.Button != MouseButtons.Left || Control.ModifierKeys == Keys.Control)
            {
                // der WindowlessComponentMouseModeContainer und SelectionMouseMode definieren gemeinsam eigentlich wie sich das WindowlessComponentsWindow verhält.
                // Der WindowlessComponentMouseModeContainer definiert die SelectionMouseMode als default-Mode.
                // Wenn nichts zurückgegeben wird, dann soll SelectionMouseMode als default angezeigt werden. Dh wenn (auch) nicht von SelectionMouseMode behandelt
                // Dann wird nichts hoch zum Control gegeben.
                e.Handled = false;
                return;
            }

            // Records the press. Any pending single click is dropped, and _ptDownMoved starts at
            // the press point, so OnMouseMove can clear it once the pointer leaves click
            // tolerance.
            this.m_startPoint = new Point(e.MouseEventArgs.X, e.MouseEventArgs.Y);
            this._ptStartSingleClick = Point.Empty;
            this._ptDownMoved = this.m_startPoint;
            m_MovingBounds = this.m_CurrentBounds;

            MouseEventArgsF me = e;

            WindowlessComponent oc = null;
            SizeMode currentMode = this.GetHit(me.Point.Ceiling(), out oc);
            // A press on the selection first commits and closes an open editor. Clearing
            // _ptDownMoved there keeps the following mouse up from scheduling a new edit, and the
            // drag still starts. Without an editor, a component that wants editing at this point
            // gets one, and no drag starts.
            if (currentMode != SizeMode.none)
            {
                if (this.m_WindowlessComponentEditingControl != null)
                {
                    e.Handled = true;
                    this.m_MouseDownHandled = true;

                    _ptDownMoved = Point.Empty;
                    this.UpdateEditingControl();
                    this.DeinitializeEditingControl();
                }
                else if (QueryActivateEditingMode(m_startPoint))
                {
                    StartEditingMode(m_startPoint);
                    return;
                }

                WindowlessContainer wc = this.Host.SelectionTarget;
                if (wc == null)
                    return;

                Matrix wcTransform = wc.CompositeTransform;
                // Each selected component gets a fresh handler rather than a shared one, because
                // it must keep its drag state until mouse up. Every handler receives the same hit
                // mode and the whole selection's bounds, so all components move or resize
                // together.
                this.overControl = new List<ISizeSelectionHandler>();
                foreach (WindowlessComponent wlc in this.selectedObjects)
                {
                    if (wlc.IsNullOrDeleted())
                        continue;

                    ParallelogramF scaledLoc = wlc.ScaledLocation;
                    if (scaledLoc != null)
                    {
                        ISizeSelectionHandler selHandler = null;
                        if (wlc is ILinearComponent)
                            selHandler = new LinearSizeSelectionHandler();
                        else
                            selHandler = new SizeSelectionHandler();

                        selHandler.WindowlessComponent = wlc;
                        if (wlc.Parent == wc)
                            selHandler.CurrentBounds = scaledLoc.Transform(wcTransform).Bounds.Ceiling();
                        selHandler.CurrentMode = currentMode;
                        selHandler.SelectionBounds = this.m_CurrentBounds;
                        selHandler.HandleMouseDown(me);
                        selHandler.CurrentBounds = Rectangle.Empty;
                        selHandler.InitiateDragDrop += this.s_InitiateDragDrop;

                        this.overControl.Add(selHandler);
                    }

                }

                e.Handled = true;
                this.m_MouseDownHandled = true;

                this.StartDisplayAuxiliaries();
            }
            else if (this.m_WindowlessComponentEditingControl != null)
            {
                e.Handled = true;
                this.m_MouseDownHandled = true;

                this.UpdateEditingControl();
                this.DeinitializeEditingControl();
            }
        }

        /// <summary>
        /// Raised by a drag handler to switch to drag-and-drop. For each component it stores the
        /// offset from the pointer to the centre of the handler's NewBounds, with integer halving.
        /// For example, NewBounds (10,20,30,40) has centre (25,40); with the pointer at (12,22) the
        /// offset is (13,18).
        /// </summary>
        private void s_InitiateDragDrop(object sender, MouseEventArgsF e)
        {
            _GetDelta delta = new _GetDelta();

            var wcs = new List<WindowlessComponent>();

            foreach (ISizeSelectionHandler h in this.overControl)
            {
                wcs.Add(h.WindowlessComponent);
                Rectangle nb = h.NewBounds;
                PointF p = new PointF(nb.X + (nb.Right - nb.X) / 2, nb.Y + (nb.Bottom - nb.Y) / 2);
                delta.m_deltas[h.WindowlessComponent] = new SizeF(p.X - e.Point.X, p.Y - e.Point.Y);
            }

            if (wcs.Count == 0 || wcs[0] == null)
                return;

            // The first component's control serves as the drag source for the whole list; if it is
            // not an interactive host, no drag-and-drop happens and the move is not cancelled
            // here.
            IInteractiveWindowlessHost host = wcs[0].Control as IInteractiveWindowlessHost;
            if (host == null)
                return;

            using (ITelemetryOperation op = Telemetry.StartOperation("SelectionMouseMode.DoDragDrop"))
            {
                DragDropEffects r = host.DoDragDrop(wcs, delta.GetDelta);
                // The telemetry operation counts as successful only when the drop reported an
                // effect other than None.
                op.Success &= r != 0;
            }

            // Once DoDragDrop returns, the handlers' move is cancelled and overControl cleared, so
            // the later mouse up has nothing to commit.
            this.CancelMove();
        }

        /// <summary>
        /// Closes any editor, which applies its value when it changed. If a drag is active, every
        /// handler is cancelled and the drag auxiliaries stop.
        /// </summary>
        public void CancelMove()
        {
            DeinitializeEditingControl();

            if (overControl == null)
                return;

            foreach (ISizeSelectionHandler h in overControl)
                h.CancelMove();
            this.overControl = null;

            this.StopDisplayAuxiliaries();
        }

        public bool StartEditingMode(Point activationPoint)
        {
            return this.InitializeEditingControl(activationPoint);
        }

        /// <summary>
        /// True while an editor is already open. Otherwise exactly one object must be selected, and
        /// it must implement the activation query and accept the point; a null host counts as zero
        /// selected objects.
        /// </summary>
        public bool QueryActivateEditingMode(Point activationPoint)
        {
            if (m_WindowlessComponentEditingControl != null) return true;

            if ((this.Host?.SelectedObjects.Count ?? 0) != 1)
                return false;

            WindowlessComponent wlc = this.Host.UniqueSelectedObject;
            if (wlc == null || !(wlc is IWindowlessComponentQueryEditorActivation))
                return false;

            return ((IWindowlessComponentQueryEditorActivation)wlc).ShouldStartEditingMode(activationPoint);
        }

        public IWindowlessComponentEditingControl WindowlessComponentEditingControl
        {
            get { return m_WindowlessComponentEditingControl; }
        }

        public event EditControlCreatedHandler EditControlCreated;

        /// <summary>
        /// Opens the editor for the single selected component. It does nothing and returns true if
        /// one is open. The point must lie inside the component's scaled root location, and the
        /// editor comes from the component type's WindowlessComponentEditorAttribute. A false or
        /// throwing initialization drops the editor and returns false.
        /// </summary>
        private bool InitializeEditingControl(Point activationPoint)
        {
            if (m_WindowlessComponentEditingControl != null)
            {
                return true;
            }

            if ((this.Host?.SelectedObjects.Count ?? 0) != 1)
                return false;
            WindowlessComponent wlc = this.Host.UniqueSelectedObject;
            if (wlc == null)
                return false;

            var rootLocation = wlc.GetScaledRootLocation();
            if (!rootLocation.Contains(activationPoint))
                return false;

            RectangleF rotLocBounds = rootLocation.Bounds;
            // Size window for editing: on an 800x600 host the bounds must be at least 3 by 3 and
            // at most 4000 wide and 3000 high.
            if (rotLocBounds.Width < 3f || rotLocBounds.Height < 3f || rotLocBounds.Width > this.Host.Width * 5 || rotLocBounds.Height > this.Host.Height * 5)
                return false;

            object[] atts = wlc.GetType().GetCustomAttributes(typeof(WindowlessComponentEditorAttribute), true);
            if (atts.GetLength(0) > 0)
            {
                WindowlessComponentEditorAttribute att = (WindowlessComponentEditorAttribute)atts[0];
                m_WindowlessComponentEditingControl = att.GetEditor(wlc);
            }
            if (m_WindowlessComponentEditingControl == null)
                return false;

            try
            {
                // Listeners see the editor before it is initialized; an exception from a listener
                // also takes the failure path below.
                if (EditControlCreated != null)
                    EditControlCreated.Invoke(this, new EditControlCreatedArgs(this.m_WindowlessComponentEditingControl));

                if (!m_WindowlessComponentEditingControl.InitializeEditingControl(wlc, activationPoint))
                {
                    m_WindowlessComponentEditingControl = null;
                    return false;
                }
            }
            catch (Exception)
            {
                m_WindowlessComponentEditingControl = null;
                return false;
            }

            Telemetry.LogAction("SelectionMouseMode: InitializeEditingControl",
                new Dictionary<string, string>
                {
                    { "Type", this.m_WindowlessComponentEditingControl.GetType().FullName }
                });

            m_WindowlessComponentEditingControl.EditingCanceled += m_WindowlessComponentEditingControl_EditingCanceled;
            m_WindowlessComponentEditingControl.EditingControlRectangleChanged += m_WindowlessComponentEditingControl_EditingControlRectangleChanged;

            // Baseline for UpdateEditingControl's zoom and position comparison.
            this.m_WindowlessComponentEditingControlWcCreationMatrix = wlc.CompositeTransform;

            this.Host.Refresh(false);

            return true;
        }

        private void DeinitializeEditingControl()
        {
            DeinitializeEditingControl(true);
        }

        /// <summary>
        /// Applies a changed value, showing any error to the user instead of rethrowing, then
        /// detaches, unsubscribes and disposes the editor. The finally clears the field even when
        /// detaching or disposing throws, though that exception still propagates. Afterwards the
        /// host gets focus, and it is refreshed unless refreshHost is false, which Dispose passes.
        /// </summary>
        private void DeinitializeEditingControl(bool refreshHost)
        {
            if (m_WindowlessComponentEditingControl == null)
                return;

            try
            {
                try
                {
                    if (this.m_WindowlessComponentEditingControl.EditingControlValueChanged)
                        this.m_WindowlessComponentEditingControl.ApplyEditingControlValue();
                }
                catch (Exception ex)
                {
                    TraceHelper.DisplayError(this.Host.ToIWindow(), ex);
                }

                this.m_WindowlessComponentEditingControl.DetachEditingControl();

                m_WindowlessComponentEditingControl.EditingCanceled -= this.m_WindowlessComponentEditingControl_EditingCanceled;
                m_WindowlessComponentEditingControl.EditingControlRectangleChanged -= this.m_WindowlessComponentEditingControl_EditingControlRectangleChanged;
                m_WindowlessComponentEditingControlWcCreationMatrix = null;
                if (this.m_WindowlessComponentEditingControl is IDisposable)
                    ((IDisposable)this.m_WindowlessComponentEditingControl).Dispose();
            }
            finally
            {
                this.m_WindowlessComponentEditingControl = null;
            }

            if (this.Host == null)
                return;

            if (refreshHost)
                this.Host.Refresh(true);
            this.Host.Focus();
        }

        /// <summary>
        /// Detects a zoom or scroll of the edited component by comparing the stored transform's
        /// first element and offset with the current transform. The stored transform is replaced on
        /// every call, so each check compares with the previous call. Any change closes the editor,
        /// applying its value, and a deferred action reopens it at the root location's pivot.
        /// </summary>
        private void UpdateEditingControl()
        {
            if (this.m_WindowlessComponentEditingControl == null)
                return;

            var m1 = this.m_WindowlessComponentEditingControlWcCreationMatrix;
            if (m1 == null)
                return;

            WindowlessComponent wlc = m_WindowlessComponentEditingControl.WindowlessComponent;

            float oldZoom = m1.Elements[0];
            PointF wcWld1 = new PointF(m1.OffsetX, m1.OffsetY);

            m1 = m_WindowlessComponentEditingControlWcCreationMatrix = wlc.CompositeTransform;

            float newZoom = m1.Elements[0];
            PointF wcWld2 = new PointF(m1.OffsetX, m1.OffsetY);

            // The offset difference is scaled by the new zoom to get host pixels; an offset shift
            // of 0.6 at zoom 2 gives 1.2, which exceeds the 1 pixel limit.
            float deltaX = (wcWld1.X - wcWld2.X) * newZoom;
            float deltaY = (wcWld1.Y - wcWld2.Y) * newZoom;

            // Relative change above 1 percent: from 1.0 to 1.005 is about 0.5 percent and is
            // ignored, from 1.0 to 1.02 reopens the editor.
            bool zoomChanged = Math.Abs((oldZoom - newZoom)) / Math.Max(oldZoom, newZoom) > 0.01f;
            bool positionChanged = Math.Abs(deltaX) > 1 || Math.Abs(deltaY) > 1;
            if (zoomChanged == false && positionChanged == false)
                return;

            DeinitializeEditingControl();

            // The reopen is deferred so it runs after the current event or paint;
            // InitializeEditingControl checks all of its conditions again at that time.
            Common.Deferrer.EnqueueDeferredAction(() =>
            {
                InitializeEditingControl(wlc.RootLocation.Pivot.Ceiling());
            }, Common.Deferrer.Priority.Invoke);
        }

        private void m_WindowlessComponentEditingControl_EditingControlRectangleChanged(object sender, EventArgs e)
        {
            if (this.Host == null)
                return;

            this.Host.Refresh(false);
        }

        private void m_WindowlessComponentEditingControl_EditingCanceled(object sender, EventArgs e)
        {
            if (m_WindowlessComponentEditingControl != null)
            {
                // Clearing the changed flag first keeps DeinitializeEditingControl from applying
                // the cancelled value.
                m_WindowlessComponentEditingControl.EditingControlValueChanged = false;
                this.DeinitializeEditingControl();
            }
        }

        protected override void OnMouseUp(MouseEventArgsF e)
        {
            try
            {
                if (this.Host == null)
                    return;

                // The mouse up that ends a double click is swallowed; the double click has already
                // cancelled the move.
                if (m_AfterDoubleClick)
                {
                    e.Handled = true;
                    m_AfterDoubleClick = false;
                    this.m_MouseDownHandled = false;
                    return;
                }
                e.Handled = false;

                // The event is reported as handled exactly when this mode handled the matching
                // mouse down.
                if (this.m_MouseDownHandled)
                {
                    e.Handled = true;
                    this.m_MouseDownHandled = false;
                }

                if (e.Button != MouseButtons.Left || (Control.ModifierKeys == Keys.Control && this.overControl == null))
                    return;

                // Without an active drag there is nothing to commit.
                if (this.overControl == null)
                    return;

                MouseEventArgsF me = e;
                    string baseName = this.overControl.Count == 1 ? overControl[0].WindowlessComponent.Caption : Resources.MoveMultipleObjects;
                    string formatStr = string.Format(Resources.Formatstring_VerschiebenGroessenaenderungBei_0_, baseName);
                // All handlers commit inside one host component action, captioned with the single
                // component's caption or the multi-object text; overControl is cleared in the
                // finally even if a handler throws.
                this.Host.BeginComponentAction(formatStr);
                try
                {
                    foreach (ISizeSelectionHandler selHandler in this.overControl)
                        selHandler.HandleMouseUp(me);
                }
                finally
                {
                    this.Host.EndComponentAction();
                    this.overControl = null;
                }

                this.StopDisplayAuxiliaries();

                Point curPoint = new Point(e.MouseEventArgs.X, e.MouseEventArgs.Y);
                // A real drag triggers a full refresh. A click whose pointer never left tolerance
                // is not acted on yet, but re-examined after the system double-click time.
                bool click = SizeSelectionHandler.IsClick(curPoint, this.m_startPoint);
                if (click == false)
                    this.Host.Refresh();
                else if (e.Button == MouseButtons.Left && this._ptDownMoved.IsEmpty == false)
                {
                    // If a second press follows within that time, OnMouseDown clears
                    // _ptStartSingleClick, and the delayed HandleSingleClick finds nothing to do.
                    _ptStartSingleClick = curPoint;
                    var dbClickTime = SystemInformation.DoubleClickTime;
                    Deferrer.ExecuteDelayed(() =>
                    {
                        HandleSingleClick();
                    }, dbClickTime);
                }

                this.FireFinished();
                e.Handled = true;
                SetMouseStatus();
            }
            finally
            {
                this._ptDownMoved = Point.Empty;
            }
        }

        /// <summary>
        /// Runs after the double-click delay. It gives up on a missing or read-only host, on a
        /// cleared pending click, and when the pointer has since left click tolerance of the
        /// original point; otherwise it tries to open the editor there.
        /// </summary>
        private void HandleSingleClick()
        {
            if (this.Host == null || this.Host.ReadOnly)
                return;

            if (_ptStartSingleClick.IsEmpty)
                return;

            var cp = this.Host.PointToClient(Control.MousePosition);

            var ptMouseDown = this._ptStartSingleClick;
            _ptStartSingleClick = Point.Empty;

            if (SizeSelectionHandler.IsClick(cp.FromGDI(), ptMouseDown) == false)
                return;

            StartEditingMode(Point.Ceiling(ptMouseDown));
        }

        protected override void OnMouseDrag(MouseEventArgsF e)
        {
            // Drags are followed only when this mode handled the press, so a drag started by
            // another mode never moves the selection.
            if (m_MouseDownHandled == false)
                return;

            OnMouseMove(e);
        }

        protected override void OnMouseMove(MouseEventArgsF e)
        {
            if (this.Host == null)
                return;

            if (this.m_WindowlessComponentEditingControl != null)
                this.UpdateEditingControl();

            // Once the pointer leaves click tolerance of the press point, the later mouse up is no
            // longer treated as a candidate single click.
            if (this._ptDownMoved.IsEmpty == false)
            {
                if (SizeSelectionHandler.IsClick(e.Point.Ceiling(), this._ptDownMoved) == false)
                    this._ptDownMoved = Point.Empty;
            }

            // During a drag every handler receives the move, and the rectangle event gets the
            // pointer so MovingBounds follows the drag. Otherwise this is a hover: the hit test
            // picks the cursor, and the event counts as handled only over a selected component.
            if (this.overControl != null)
            {
                this.UpdateView(null);
                foreach (ISizeSelectionHandler selHandler in this.overControl)
                    selHandler.HandleMouseMove(e);
                this.UpdateView(null);
                e.Handled = true;
                this.FireSelectionRectangleChanged(e.Point.Ceiling());
            }
            else
            {
                MouseEventArgsF me = e;
                WindowlessComponent oc = null;

                SizeMode mode = this.GetHit(me.Point.Ceiling(), out oc);

                this.SetCursor(mode);

                e.Handled = mode != SizeMode.none;
            }
            if (e.Handled)
                SetMouseStatus();
        }

        // The bounds to display while moving are computed only when this event is fired.
        // This is because we don't need them whenever this mouse mode isn't displayed.
        public event EventHandler SelectionRectangleChanged;
        /// <summary>
        /// A non-empty point shifts CurrentBounds by the pointer's distance from the press point.
        /// For example, bounds (100,100,50,40), press (110,120) and pointer (130,125) give
        /// (120,105,50,40). Point.Empty, and so a pointer exactly at (0,0), yields Empty.
        /// </summary>
        private void FireSelectionRectangleChanged(Point pt)
        {
            if (!pt.IsEmpty)
            {
                this.m_MovingBounds = this.m_CurrentBounds;
                this.m_MovingBounds.Offset(
                    new Point(pt.X - this.m_startPoint.X,
                    pt.Y - this.m_startPoint.Y));
            }
            else
            {
                this.m_MovingBounds = Rectangle.Empty;
            }
            if (this.SelectionRectangleChanged == null)
                return;
            this.SelectionRectangleChanged(this, EventArgs.Empty);
        }

        protected override void OnMouseHover(MouseEventArgsF e)
        {
            // While editing, hover events are consumed so other modes do not react to them.
            if (this.m_WindowlessComponentEditingControl != null)
                e.Handled = true;
        }

        protected override void OnMouseDoubleClick(MouseEventArgsF e)
        {
            // Sets the flag that swallows the coming mouse up, and cancels the drag and editor
            // opened by the second press.
            m_AfterDoubleClick = true;
            this.CancelMove();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            host_Paint(null, e);
        }

        protected override void OnKeyDown(KeyEventArgsF e)
        {
            if(this.Host == null)
                return;
            KeyEventArgsF key = e;
            if (e.Handled)
                return;

            // While editing, every key is consumed and the editor is re-synced; the editor is
            // asked whether it wants the key.
            if (m_WindowlessComponentEditingControl != null)
            {
                e.Handled = true;
                this.m_HandledKeyDown = true;
                bool wantInput = m_WindowlessComponentEditingControl.EditingControlWantsInputKey(e.KeyEventArgs.KeyCode, false);
                this.UpdateEditingControl();
                return;
            }
            else if (key.KeyEventArgs.KeyCode != Keys.ControlKey && key.KeyEventArgs.KeyCode != Keys.ShiftKey)
            {
                string baseName = this.selectedObjects.Count() == 1 ? this.selectedObjects.First().Caption : Resources.MoveMultipleObjects;
                string formatStr = string.Format(Resources.Formatstring_VerschiebenGroessenaenderungBei_0_, baseName);
                this.Host.BeginComponentAction(formatStr);
                try
                {
                    foreach (WindowlessComponent wlc in this.selectedObjects)
                    {
                        if (wlc.IsNullOrDeleted() == false)
                            {
                                ISizeSelectionHandler selHandler = null; ;

                                if (wlc is ILinearComponent)
                                    selHandler = new LinearSizeSelectionHandler();
                                else
                                    selHandler = new SizeSelectionHandler();

                                selHandler.WindowlessComponent = wlc;
                                selHandler.CurrentMode = SizeMode.none;

                                selHandler.HandleKeyDown(key);
                            }
                    }
                } finally
                {
                    this.Host.EndComponentAction();
                }
            }
            HandleShiftChanged(key);
            // When a handler consumed the key, the frames are repainted at once through a
            // pixel-unit Graphics. The flag makes the matching KeyPress or KeyUp consumed as well.
            if (e.Handled)
            {
                this.Host.Refresh(false);
                using (System.Drawing.Graphics g = this.Host.CreateGraphics())
                {
                    g.PageUnit = System.Drawing.GraphicsUnit.Pixel;
                    this.host_Paint(null, new PaintEventArgs(g, Host.ClientRectangle));
                }

                this.m_HandledKeyDown = true;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgsF e)
        {
            // Whichever of KeyPress or KeyUp arrives first consumes and clears the flag set by a
            // handled key down.
            if (this.m_HandledKeyDown)
                e.Handled = true;
            this.m_HandledKeyDown = false;
        }

        protected override void OnKeyUp(KeyEventArgsF me)
        {
            if (this.m_HandledKeyDown)
                me.Handled = true;
            this.m_HandledKeyDown = false;

            this.HandleShiftChanged(me);
        }

        /// <summary>
        /// Shift counts as pressed only when it is the sole modifier. On a transition, each
        /// selected component gets a fresh handler that is told about the new state; this runs on
        /// both key down and key up.
        /// </summary>
        private void HandleShiftChanged(KeyEventArgsF me)
        {
            bool bShiftPressed = Control.ModifierKeys == Keys.Shift;
            bool bShiftChanged = bShiftPressed != this.m_bShiftPressedLast;
            this.m_bShiftPressedLast = bShiftPressed;

            if (bShiftChanged)
            {
                foreach (WindowlessComponent wlc in this.selectedObjects)
                {
                    if (wlc.IsNullOrDeleted() == false)
                        {
                            ISizeSelectionHandler selHandler = null; ;

                            if (wlc is ILinearComponent)
                                selHandler = new LinearSizeSelectionHandler();
                            else
                                selHandler = new SizeSelectionHandler();

                            selHandler.WindowlessComponent = wlc;
                            selHandler.CurrentMode = SizeMode.none;

                            selHandler.HandleShiftStateChanged(me);
                        }
                }
            }
        }

        protected override void OnGestureNotify(GestureNotifyEventArgsF e)
        {
            if (this.Host == null)
                return;
            WindowlessComponent oc = null;
            SizeMode hitResult = this.GetHit(e.Point.Ceiling(), out oc);
            // Over a selected component panning is disabled, so touch drags move or resize;
            // elsewhere panning is allowed in any direction. Both cases are marked handled.
            if (hitResult != SizeMode.none)
            {
                e.GestureNotifyEventArgs.AllowedPanGestures = BriveVik.Common.Controls.Touch.PanGestures.None;
                e.Handled = true;
                return;
            }
            e.GestureNotifyEventArgs.AllowedPanGestures = BriveVik.Common.Controls.Touch.PanGestures.AnyDirection;
            e.Handled = true;
        }

        /// <summary>
        /// Rebuilds the selection if stale, re-syncs the editor, and draws the frames with
        /// high-speed rendering settings. The clip is widened by IconSize plus 10 and mapped into
        /// SelectionTarget space, so handles just outside the clip still get drawn.
        /// </summary>
        public void host_Paint(object sender, PaintEventArgs e)
        {
            this.ValidateSelectedObjectList();

            if (this.Host == null)
                return;

            this.UpdateEditingControl();

            IGraphics g = e.Graphics.FromGDI();
            g.SmoothingMode = SmoothingMode.HighSpeed;
            g.InterpolationMode = InterpolationMode.HighSpeed;
            g.CompositingQuality = CompositingQuality.HighSpeed;

            RectangleF selRect = RectangleF.Empty;
            bool isFirst = true;

            WindowlessContainer wc = this.Host.SelectionTarget;
            if (wc == null)
                return;

            Matrix wcTransform = wc.CompositeTransform;

            // Problem: Nur die neu selektierten in host_selectionStateChanged asl Invalidate nehmen reicht nicht,
            // es gibt bei manchen Controls dann Artefakte.
            RectangleF clipRect = g.ClipBounds;
            clipRect.Inflate(IconSize + 10, IconSize + 10);
            RectangleF wdClipRect = clipRect.TransformRect(this.Host.SelectionTarget.InverseCompositeTransform);
            foreach (WindowlessComponent wlc in this.selectedObjects)
            {
                if (!wlc.IsNullOrDeleted())
                    if (wlc.HideSelection == false)
                    {
                        ParallelogramF scaledLoc = wlc.ScaledLocation;
                        if (scaledLoc != null)
                        {
                            // The first drawable component is always drawn and also draws the
                            // parent frame; later ones are skipped when they miss the widened
                            // clip, so the resulting CurrentBounds covers only the drawn
                            // components.
                            if (!isFirst)
                                if (!scaledLoc.Bounds.IntersectsWith(wdClipRect))
                                    continue;

                            ISizeSelectionHandler selHandler = GetStaticHandler(wlc.GetType(), m_WindowlessComponentEditingControl);
                            selHandler.WindowlessComponent = wlc;
                            if (wlc.Parent == wc)
                                selHandler.CurrentBounds = scaledLoc.Transform(wcTransform).Bounds.Ceiling();

                            if (isFirst)
                                selHandler.DrawParentFrame(g);
                            isFirst = false;
                            selHandler.DrawFrame(g);

                            // The first frame seeds the union for the same reason as in
                            // UpdateSelectedObjectList: a union with an empty rectangle would
                            // reach the origin.
                            if (selRect.IsEmpty)
                                selRect = selHandler.CurrentBounds;
                            selRect = RectangleF.Union(selRect, selHandler.CurrentBounds);
                            selHandler.CurrentBounds = Rectangle.Empty;
                            selHandler.WindowlessComponent = null;
                        }
                    }
            }
            this.lastRect = selRect;

            this.m_CurrentBounds = this.lastRect.Ceiling();

            // A paint during a drag resets MovingBounds to Empty until the next mouse move
            // supplies a pointer.
            this.FireSelectionRectangleChanged(Point.Empty);

            return;
        }

        public override void Dispose()
        {
            // Closes the editor without refreshing the host, unhooks the host events, drops the
            // status callback and clears all SelectionRectangleChanged listeners. The asserts
            // check that no shared static handler still references a component.
            this.DeinitializeEditingControl(false);
            this.DetachHost();
            this.m_src = null;

            TraceHelper.Assert(staticSelHandler == null || staticSelHandler.WindowlessComponent == null, "Managed Leak wegen festgehaltenem WindowlessComponent in statischer Variable!");
            TraceHelper.Assert(staticSelLinearHandler == null || staticSelLinearHandler.WindowlessComponent == null, "Managed Leak wegen festgehaltenem WindowlessComponent in statischer Variable!");

            SelectionRectangleChanged = null;
        }

        private IStatusReportCallback m_src = null;
        public IStatusReportCallback StatusReportCallback
        {
            get { return m_src; }
            set { m_src = value; }
        }

        /// <summary>
        /// With exactly one selected object, the status shows its caption plus its comment after a
        /// space when there is one; otherwise the status is cleared.
        /// </summary>
        private void SetMouseStatus()
        {
            if (StatusReportCallback == null)
                return;

            if (selectedObjects == null || selectedObjects.Count() != 1)
                StatusReportCallback.SetStatus(null, null);
            else
            {
                WindowlessComponent wc = selectedObjects.First();
                string cs = wc.Caption;
                if (string.IsNullOrEmpty(wc.Comment) == false)
                    cs += " " + wc.Comment;

                StatusReportCallback.SetStatus(cs, null);
            }
        }

        /// <summary>
        /// During a drag, the handlers' reversible frames are combined into one path with alternate
        /// filling; without a drag there is nothing to show, and null is returned.
        /// </summary>
        protected override IGraphicsPath GetCurrentAuxiliaries(IDrawingFactory drawingFactory)
        {
            if (this.overControl == null)
                return null;

            IGraphicsPath p = drawingFactory.CreateGraphicsPath(FillMode.Alternate);
            foreach (ISizeSelectionHandler selHandler in this.overControl)
            {
                IGraphicsPath h = selHandler.GetCurrentReversibleFrame(drawingFactory);
                if (h != null)
                    p.AddPath(h, false);
            }
            return p;
        }

        /// <summary>
        /// Holds the pointer-to-centre offsets computed in s_InitiateDragDrop; GetDelta serves as
        /// the per-component callback of DoDragDrop.
        /// </summary>
        private class _GetDelta
        {
            public SizeF GetDelta(WindowlessComponent wc)
            {
                SizeF d = SizeF.Empty;
                // Components without an entry yield a zero offset, since TryGetValue leaves the
                // default value in d.
                m_deltas.TryGetValue(wc, out d);
                return d;
            }
            public Dictionary<WindowlessComponent, SizeF> m_deltas = new Dictionary<WindowlessComponent, SizeF>();
        }
    }
}
