/*
 * Provides the base for mouse modes on a WindowlessHostControl. DispatchMessage casts each
 * incoming message to its argument type and routes it to an abstract or virtual handler; mouse
 * moves are split into plain moves and drags by button state. A mode can draw helper graphics over
 * the host by calling StartDisplayAuxiliaries, which hooks the host's CustomPaint so that the path
 * from GetCurrentAuxiliaries is painted anti-aliased. StopDisplayAuxiliaries unhooks it again, and
 * UpdateView invalidates just the area that path covers. The optional progress reporter is held
 * only weakly, and Finished tells listeners that the mode has ended.
 */
using System;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Drawing;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Touch;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents.Selektion;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    /// <summary>
    /// Beschreibt auf eine einfache Art und Weise was mit Mausereignissen zu tun ist.
    /// </summary>
    public abstract class BaseMouseMode : IMouseMode
    {
        #region members

        /// <summary>
        /// Steuerelement, auf dem diese MouseMode aktiv ist
        /// </summary>
        private WindowlessHostControl m_Control = null;
        /// <summary>
        /// Weak reference, so this mode does not keep the progress reporter alive; the getter
        /// yields null once the target has been collected.
        /// </summary>
        private WeakReference m_progressReporterEx = null;
        /// <summary>
        /// Tracks whether ControlCustomPaint is subscribed to Host.CustomPaint, so that Start and
        /// Stop never add or remove the handler twice.
        /// </summary>
        private bool _connectedToCustomPaint = false;

        #endregion

        #region abstract class methods

        /// <summary>
        /// Von abgeleiteten Mousmodes ggf. zu überschreibender Handler für Mouse Down
        /// </summary>
        /// <param name="e"></param>
        protected abstract void OnMouseDown(MouseEventArgsF e);

        /// <summary>
        /// Von abgeleiteten Mousmodes ggf. zu überschreibender Handler für Mouse Drag
        /// </summary>
        /// <param name="e"></param>
        protected abstract void OnMouseDrag(MouseEventArgsF e);

        /// <summary>
        /// Von abgeleiteten Mousmodes ggf. zu überschreibender Handler für Mouse Move
        /// </summary>
        /// <param name="e"></param>
        protected abstract void OnMouseMove(MouseEventArgsF e);

        /// <summary>
        /// Von abgeleiteten Mousmodes ggf. zu überschreibender Handler für Mouse Up
        /// </summary>
        /// <param name="e"></param>
        protected abstract void OnMouseUp(MouseEventArgsF e);

        /// <summary>
        /// Like the other abstract handlers, these are reached only through DispatchMessage, and
        /// every concrete mode must implement them, even as empty methods.
        /// </summary>
        protected abstract void OnMouseDoubleClick(MouseEventArgsF e);
        protected abstract void OnMouseHover(MouseEventArgsF e);

        /// <summary>
        /// Receives a WinForms PaintEventArgs, which InternalOnPaint obtains by explicitly
        /// converting the PaintEventArgsF from the message.
        /// </summary>
        protected abstract void OnPaint(System.Windows.Forms.PaintEventArgs e);

        /// <summary>
        /// Key messages reach these handlers only through DispatchMessage, in the same way as mouse
        /// messages.
        /// </summary>
        protected abstract void OnKeyPress(KeyPressEventArgsF e);
        protected abstract void OnKeyUp(KeyEventArgsF e);
        protected abstract void OnKeyDown(KeyEventArgsF e);

        #endregion

        #region public functions

        /// <summary>
        /// Read by OnUpdateCursor; a null value leaves the host's cursor unchanged.
        /// </summary>
        public abstract System.Windows.Forms.Cursor Cursor { get; }

        /// <param name="control">
        /// Nicht null!
        /// MouseMode bekommt vererbte Rolle als Hostcontrol
        /// </param>
        protected BaseMouseMode(WindowlessHostControl control)
        {
            // The host is required because cursor, painting and invalidation all go through it;
            // every later Host access relies on this check.
            if (control == null)
                throw new ArgumentNullException("control");

            m_Control = control;

        }

        /// <summary>
        /// Das Steuerelement, auf dem diese MouseMode aktiv ist
        /// </summary>
        protected WindowlessHostControl Host
        {
            get
            {
                return m_Control;
            }
        }

        #endregion

        #region Events

        public event EventHandler Finished;

        /// <summary>
        /// Raised by derived modes when their work is done; it does nothing if nobody has
        /// subscribed.
        /// </summary>
        protected void FireFinished()
        {
            if (this.Finished != null)
            {
                Finished(this, EventArgs.Empty);
            }
        }

        public IProgressReporterEx ProgressReporterEx
        {
            // Returns null if the reporter was never set, has been collected, or does not
            // implement IProgressReporterEx.
            get
            {
                // Wenn m_progressReporterEx noch existiert...
                return m_progressReporterEx == null ? null : m_progressReporterEx.IsAlive ? m_progressReporterEx.Target as IProgressReporterEx : null;
            }
            set
            {
                // Assigning null also works, because the WeakReference then has a null target and
                // the getter returns null.
                m_progressReporterEx = new WeakReference(value);
            }
        }

        #endregion

        #region IMessageConsumer Members

        /// <summary>
        /// Standard-Methode für Nachrichten-Dispatching. Delegiert an Reaktionsmethoden,
        /// die von abgeleiteten Klassen zuerst zu überschreiben sind.
        /// </summary>
        /// <param name="msgType">Nachrichten-Typ</param>
        /// <param name="e">WindowlessComponent</param>
        public virtual void DispatchMessage(MessageTypes msgType, WindowlessComponentEventArgs e)
        {
            // Each case casts e to the argument type that belongs to the message, so a mismatched
            // argument throws InvalidCastException. Message types that are not listed are ignored.
            switch (msgType)
            {

                case MessageTypes.MouseMove:
                    InternalMouseMove((MouseEventArgsF)e);
                    break;

                case MessageTypes.MouseDown:
                    InternalMouseDown((MouseEventArgsF)e);
                    break;

                case MessageTypes.MouseUp:
                    InternalMouseUp((MouseEventArgsF)e);
                    break;

                case MessageTypes.MouseDoubleClick:
                    InternalMouseDoubleClick((MouseEventArgsF)e);
                    break;

                case MessageTypes.MouseHover:
                    InternalMouseHover((MouseEventArgsF) e);
                    break;

                case MessageTypes.OnPaint:
                    this.InternalOnPaint((PaintEventArgsF) e);
                    break;

                case MessageTypes.KeyPress:
                    InternalKeyPress((KeyPressEventArgsF) e);
                    break;

                case MessageTypes.KeyUp:
                    InternalKeyUp((KeyEventArgsF) e);
                    break;

                case MessageTypes.KeyDown:
                    InternalKeyDown((KeyEventArgsF) e);
                    break;

                case MessageTypes.GestureNotify:
                    InternalGestureNotify((GestureNotifyEventArgsF)e);
                    break;

                // GetAt messages are routed to the OnMouseLeave hook.
                case MessageTypes.GetAt:
                    InternalMouseLeave((GetAtEventArgs)e);
                    break;
                // The UpdateCursor message lets the mode set the host cursor; see OnUpdateCursor
                // for how Handled is decided.
                case MessageTypes.UpdateCursor:
                    InternalUpdateCursor((MouseEventArgsF)e);
                    break;
            }
        }




        /// <summary>
        /// Aktiviert die Behandlungsmethode für Ereignis Paint
        /// </summary>
        /// <param name="paintEventArgsF"></param>
        private void InternalOnPaint(PaintEventArgsF paintEventArgsF)
        {
            // OnPaint takes the WinForms type, so the PaintEventArgsF is explicitly converted
            // here.
            OnPaint((System.Windows.Forms.PaintEventArgs)paintEventArgsF);
        }

        /// <summary>
        /// Aktiviert die Behandlungsmethode für Doppelklick
        /// </summary>
        /// <param name="mouseEventArgsF"></param>
        private void InternalMouseDoubleClick(MouseEventArgsF mouseEventArgsF)
        {
            OnMouseDoubleClick(mouseEventArgsF);
        }

        /// <summary>
        /// Aktiviert die Behandlungsmethode für Maustaste oben
        /// </summary>
        /// <param name="mouseEventArgsF"></param>
        private void InternalMouseUp(MouseEventArgsF mouseEventArgsF)
        {
            OnMouseUp(mouseEventArgsF);
        }

        /// <summary>
        /// Aktiviert die Behandlungsmethode für Maustaste unten
        /// </summary>
        /// <param name="mouseEventArgsF"></param>
        private void InternalMouseDown(MouseEventArgsF mouseEventArgsF)
        {
            OnMouseDown(mouseEventArgsF);
        }

        /// <summary>
        /// Aktiviert die Behandlungsmethode für KeyPress-Event
        /// </summary>
        private void InternalKeyPress(KeyPressEventArgsF keyEventArgsF)
        {
            OnKeyPress(keyEventArgsF);
        }

        /// <summary>
        /// Aktiviert die Behandlungsmethode für Tastendruck oben
        /// </summary>
        private void InternalKeyUp(KeyEventArgsF e)
        {
            OnKeyUp(e);
        }

        /// <summary>
        /// Aktiviert die Behandlungsmethode für Tastendruck unten
        /// </summary>
        private void InternalKeyDown(KeyEventArgsF e)
        {
            OnKeyDown(e);
        }

        /// <summary>
        /// Aktiviert die Behandlungsmethode für Mouse hover
        /// </summary>
        /// <param name="mouseEventArgsF"></param>
        private void InternalMouseHover(MouseEventArgsF mouseEventArgsF)
        {
            OnMouseHover(mouseEventArgsF);
        }


        private void InternalGestureNotify(GestureNotifyEventArgsF gestureNotifyEventArgsF)
        {
            OnGestureNotify(gestureNotifyEventArgsF);
        }


        private void InternalMouseLeave(GetAtEventArgs getAtEventArgs)
        {
            OnMouseLeave(getAtEventArgs);
        }

        /// <summary>
        /// Hook for OnUpdateCursor. Returning false keeps the host cursor as it is; the default
        /// always allows the change.
        /// </summary>
        protected virtual bool QueryCursorChanged()
        {
            return true;
        }
        /// <summary>
        /// Called right after the host cursor has been changed, so overrides can reset whatever
        /// made QueryCursorChanged return true.
        /// </summary>
        protected virtual void ResetCursorChanged()
        {
           
        }
        /// <summary>
        /// Aktiviert die Behandlungsmethode für das Ereignis MouseMove
        /// </summary>
        /// <param name="mouseEventArgsF"></param>
        private void InternalMouseMove(MouseEventArgsF mouseEventArgsF)
        {
            // A move with no button pressed is a hover-style move; any pressed button (left, right
            // or middle) turns it into a drag.
            if (mouseEventArgsF.Button == System.Windows.Forms.MouseButtons.None)
                OnMouseMove(mouseEventArgsF);
            else
                OnMouseDrag(mouseEventArgsF);

        }

        /// <summary>
        /// Aktiviert die Behandlungsmethode für das Ereignis InternalUpdateCursor
        /// </summary>
        /// (Cursor wird für Hittests und Ähnliches ausgewertet)
        /// <param name="mouseEventArgsF"></param>
        private void InternalUpdateCursor(MouseEventArgsF mouseEventArgsF)
        {
            OnUpdateCursor(mouseEventArgsF);
        }

        /// <summary>
        /// By default all pan gestures are disallowed and the notification is marked handled, so
        /// touch panning is suppressed while this mode is active.
        /// </summary>
        protected virtual void OnGestureNotify(GestureNotifyEventArgsF e)
        {
            e.GestureNotifyEventArgs.AllowedPanGestures = PanGestures.None;
            e.Handled = true;
        }

        protected virtual void OnMouseLeave(GetAtEventArgs e)
        {
        }

        /// <summary>
        /// Writes to Host.Cursor only when the cursor actually differs and QueryCursorChanged
        /// agrees. Handled is true for any cursor other than Cursors.Default, including null.
        /// ClickPolyMode, for example, returns Cursors.Default, so its cursor messages stay
        /// unhandled.
        /// </summary>
        protected virtual void OnUpdateCursor(WindowlessComponentEventArgs e)
        {
            System.Windows.Forms.Cursor curs = this.Cursor;
            if (this.Host != null && curs != null)
            {
                if (this.Host.Cursor != curs && this.QueryCursorChanged())
                {
                    this.Host.Cursor = curs;
                    this.ResetCursorChanged();
                }
            }

            e.Handled = (curs != System.Windows.Forms.Cursors.Default);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Drops all Finished subscribers and asserts that the auxiliaries were already stopped. It
        /// then calls StopDisplayAuxiliaries, so the CustomPaint handler is removed either way.
        /// </summary>
        public virtual void Dispose()
        {
            Finished = null;

            TraceHelper.Assert(!_connectedToCustomPaint, "StopDisplayAuxiliaries() wurde in dieser Situation nicht aufgerufen!", false);
            StopDisplayAuxiliaries();
        }

        #endregion

        /// <summary>
        /// Each pen obtained here, when it is not null, is handed back through
        /// ReleaseAuxiliariesPen in a finally block. By default this is the shared
        /// SelectionFrame.MouseModePen, and the release does nothing.
        /// </summary>
        protected virtual Pen GetAuxiliariesPen()
        {
            return SelectionFrame.MouseModePen;
        }

        protected virtual void ReleaseAuxiliariesPen(Pen p)
        { }

        /// <summary>
        /// The default of null means that neither PaintAuxiliaries nor UpdateView draws or
        /// invalidates anything.
        /// </summary>
        protected virtual IGraphicsPath GetCurrentAuxiliaries(IDrawingFactory drawingFactory)
        {
            return null;
        }

        /// <summary>
        /// Skips drawing when there is no path or the path has zero points.
        /// </summary>
        protected virtual void PaintAuxiliaries(IGraphics g)
        {
            IGraphicsPath path = this.GetCurrentAuxiliaries(g.DrawingFactory);
            if (path == null || path.PointCount == 0)
                return;

            Pen pen = GetAuxiliariesPen();
            try
            {
                g.DrawPath(pen, path);
            }
            finally
            {
                ReleaseAuxiliariesPen(pen);
            }
        }

        /// <summary>
        /// Saves the graphics state before switching to anti-aliasing and restores it in finally,
        /// so the host's later painting keeps its own settings even if PaintAuxiliaries throws.
        /// </summary>
        private void ControlCustomPaint(object sender, PaintEventArgsF e)
        {
            GraphicsState gs = e.Graphics.Save();
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            try
            {
                PaintAuxiliaries(e.Graphics);
            }
            finally
            {
                e.Graphics.Restore(gs);
            }
        }

        /// <summary>
        /// Calling it again while already connected has no effect.
        /// </summary>
        protected void StartDisplayAuxiliaries()
        {
            if (!this._connectedToCustomPaint && this.Host != null)
            {
                this._connectedToCustomPaint = true;
                this.Host.CustomPaint += ControlCustomPaint;
            }
        }

        /// <summary>
        /// Invalidates the whole host after unhooking, so the auxiliaries painted last are cleared
        /// on the next repaint.
        /// </summary>
        protected void StopDisplayAuxiliaries()
        {
            if (this._connectedToCustomPaint && this.Host != null)
            {
                this._connectedToCustomPaint = false;
                this.Host.CustomPaint -= ControlCustomPaint;
                Host.Invalidate();
            }
        }

        /// <summary>
        /// Without a graphics object, or one without a factory, the path is built with the WinForms
        /// default factory.
        /// </summary>
        protected void UpdateView(IGraphics g = null)
        {
            IDrawingFactory drawingFactory = g != null ? g.DrawingFactory : null;
            if (drawingFactory == null)
            {
                drawingFactory = WinformsFactory.Default;
            }

            var path = GetCurrentAuxiliaries(drawingFactory);
            if (path == null || path.PointCount == 0)
                return;

            var bounds = path.GetBounds();
            // For thin or small paths, a rectangle is invalidated instead of a widened region.
            if (bounds.Width < 10 || bounds.Height < 10)
            {
                Pen pen = GetAuxiliariesPen();
                if (pen == null)
                {
                    TraceHelper.Assert(false, false);
                    return;
                }
                try
                {
                    // Example: a pen 1.5 wide gives a margin of 3, which covers the pixels that
                    // anti-aliasing adds outside the path bounds.
                    bounds.Inflate(pen.Width * 2, pen.Width * 2); // wegen SmootingMode.AntiAlias
                }
                finally
                {
                    ReleaseAuxiliariesPen(pen);
                }

                Host.Invalidate(bounds.Ceiling().ToGDI());
            }
            else
            {
                Pen pen = GetAuxiliariesPen();
                if (pen == null)
                {
                    TraceHelper.Assert(false, false);
                    return;
                }
                // Widens a clone, so the path returned by GetCurrentAuxiliaries is not itself
                // changed.
                using (var wp = (IGraphicsPath)path.CloneTyped())
                {
                    try
                    {
                        // Band width is four times the pen width, but at least 4: a pen 0.5 wide
                        // gives 4, and a pen 2 wide gives 8.
                        wp.Widen(Math.Max(4, pen.Width * 4)); // wegen SmootingMode.AntiAlias
                    }
                    finally
                    {
                        ReleaseAuxiliariesPen(pen);
                    }
                    using (var region = new System.Drawing.Region(wp.ToGDI()))
                    {
                        Host.Invalidate(region);
                    }
                }
            }
        }
    }
}
