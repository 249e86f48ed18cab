/*
 * Mouse mode for assigning to a destination layer. It requires the destination's aggregation
 * structure to have a writable reference, and it tracks a press, drag and release, republishing
 * them as its own MouseDown, MouseDrag and MouseUp events for subscribers. Presses with Ctrl held
 * or the middle button are left alone. Plain moves go to a lazily created nested DefaultMode,
 * which shows status text once a status callback is set. Setting Destination raises
 * PropertyChanged for itself and for the two properties derived from it.
 */
using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Predefined;

using Drawing = BriveVik.Drawing.Winforms.Extensions;


namespace BriveVik.Easymap.Aggregation.MouseModes
{
    public class DistriktzuordnungMode : BaseMouseMode, IStatusReporter, IDisposable
    {
        #region Felder

        private WindowlessHostControl m_wh;

        private GeographicLayer m_Destination;

        /// <summary>
        /// Set by each drag, and cleared by every plain move and by a completed release. MouseUp is
        /// raised only while it is true.
        /// </summary>
        private Boolean m_bDragged = false;

        /// <summary>
        /// Set by a handled press. Drag and release handling is skipped while it is false.
        /// </summary>
        private Boolean m_bMouseDown = false;

        /// <summary>
        /// Created on the first mouse move that happens while a status callback is present.
        /// </summary>
        private _MyInnerDefaultMode myInnerDefaultMode = null;

        #endregion

        #region ctor

        public DistriktzuordnungMode()
            : this(null)
        { }

        private SelectedObjectsCollection m_selection = new SelectedObjectsCollection();

        public DistriktzuordnungMode(WindowlessHostControl windowlessHostControl)
            : base(windowlessHostControl)
        {
            m_wh = windowlessHostControl;
        }

        /// <summary>
        /// Releases the nested mode and empties every event, so the mode no longer references its
        /// subscribers.
        /// </summary>
        public override void Dispose()
        {
            if (myInnerDefaultMode != null) myInnerDefaultMode.Dispose();
            myInnerDefaultMode = null;
            this.PropertyChanged = null;
            this.MouseDown = null;
            this.MouseDrag = null;
            this.MouseUp = null;
        }

        #endregion

        #region Prop.

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(String PropName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(PropName));
        }

        public WindowlessHostControl WindowlessHostControl
        {
            get { return m_wh; }
            set
            {
                m_wh = value;
                this.RaisePropertyChanged("WindowlessHostControl");
            }
        }

        /// <summary>
        /// Quelle
        /// </summary>
        public IVirtualChildProvidingLayer Source { get { return this.WindowlessHostControl.SelectionTarget as IVirtualChildProvidingLayer; } }

        /// <summary>
        /// Ziel
        /// </summary>
        public GeographicLayer Destination
        {
            get { return m_Destination; }
            set
            {
                // Reassigning the same layer raises nothing.
                if (m_Destination == value) return;
                m_Destination = value;
                this.RaisePropertyChanged("Destination");
                // The derived properties are computed on each read, so they change whenever
                // Destination does.
                this.RaisePropertyChanged("DestinationLogicalLayer");
                this.RaisePropertyChanged("DestinationStructure");
            }
        }

        /// <summary>
        /// Null when there is no destination or its logical layer is not an AggregationBaseLayer.
        /// </summary>
        public AggregationBaseLayer DestinationLogicalLayer
        {
            get { return this.Destination?.LogicalLayer as AggregationBaseLayer; }
        }

        public AggregationStructure DestinationStructure
        {
            get { return this.DestinationLogicalLayer?.Structure; }
        }
        #endregion


        /// <summary>
        /// The checks run in dependency order, and any failure throws out of the calling mouse
        /// handler.
        /// </summary>
        private void CheckEnvironment()
        {
            if (WindowlessHostControl == null)
                throw new System.InvalidOperationException("WindowlessHostControl == null");
            if (this.Destination == null)
                throw new System.InvalidOperationException("Destination == null");
            if (this.DestinationStructure == null)
                throw new System.InvalidOperationException("DestinationStructure == null");
            if (!(this.DestinationStructure.Reference is IWritableReference))
                throw new System.InvalidOperationException("Zuordnung ist schreibgeschützt");
        }

        #region MouseHandler

        /// <summary>
        /// The Ctrl state is read globally through Control.ModifierKeys, not from the event
        /// arguments.
        /// </summary>
        private Boolean DontHandleMouse(MouseEventArgsF e)
        {
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                return true;
            if (e.Button == MouseButtons.Middle)
                return true;
            return false;
        }

        public event MouseEventHandlerF MouseDown;

        
        protected override void OnMouseDown(MouseEventArgsF e)
        {
            // Clearing the flag keeps the following drag and release from being handled.
            if (this.DontHandleMouse(e))
            {
                m_bMouseDown = false;
                return;
            }

            // If this throws, the press is neither marked handled nor recorded.
            CheckEnvironment();
            e.Handled = true;

            m_bMouseDown = true;

            if (MouseDown != null)
                MouseDown(this, e);
        }

        public event MouseEventHandlerF MouseDrag;
        protected override void OnMouseDrag(MouseEventArgsF e)
        {
            // Drags without a handled press pass through untouched.
            if (!m_bMouseDown) return;

            m_bDragged = true;

            e.Handled = true;

            if (MouseDrag != null)
                MouseDrag(this, e);
        }

        internal void SetStatusText(String s)
        {
            if (m_src == null) return;
            m_src.SetStatus(s, null);
        }

        protected override void OnMouseMove(MouseEventArgsF e)
        {
            // A plain move between drags clears the flag. For example, the sequence drag, move,
            // release raises no MouseUp.
            m_bDragged = false;
            if (m_src == null) return;
            // The callback is copied only when the nested mode is created, so a later change to
            // StatusReportCallback does not reach it.
            if (myInnerDefaultMode == null)
            {
                myInnerDefaultMode = new _MyInnerDefaultMode(m_wh);
                myInnerDefaultMode.StatusReportCallback = this.StatusReportCallback;
            }
            myInnerDefaultMode.SimulataMouseMove(e);
        }
        public event MouseEventHandlerF MouseUp;
        protected override void OnMouseUp(MouseEventArgsF e)
        {
            if (!m_bMouseDown) return;
            // Checked again on release because the destination may have changed since the press.
            CheckEnvironment();


            // A click without a drag returns here, before the flags are reset, so MouseUp is
            // raised only for drags.
            if (!m_bDragged) return;

            e.Handled = true;

            m_bDragged = false;
            m_bMouseDown = false;

            if (MouseUp != null)
                MouseUp(this, e);
        }

        /// <summary>
        /// These empty overrides replace the base handling of double-click, hover, paint and keys
        /// with nothing.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgsF e)
        {

        }
        protected override void OnMouseHover(MouseEventArgsF e)
        {

        }

        protected override void OnPaint(PaintEventArgs e)
        {

        }


        protected override void OnKeyPress(KeyPressEventArgsF e)
        {

        }

        protected override void OnKeyUp(KeyEventArgsF e)
        {

        }

        protected override void OnKeyDown(KeyEventArgsF e)
        {

        }

        #endregion

        #region Cursor

        /// <summary>
        /// The cache is shared by every instance and built on first access.
        /// </summary>
        private static Cursor s_modeCursor = null;
        private static Cursor ModeCursor
        {
            get
            {
                if (s_modeCursor != null) return s_modeCursor;
                // When bitmap cursors are disabled, the predefined assignment cursor is used.
                if (!BriveVik.Common.Graphics.Cursors.BitmapCursor.Enabled)
                {
                    s_modeCursor = EMAggregationCursors.CursorZuordnungModus;
                    return s_modeCursor;
                }
                try
                {
                    // Builds a cursor from the toolstrip image, with the arrow as base.
                    s_modeCursor = BriveVik.Common.Graphics.Cursors.BitmapCursor.CreateIconCursor(
                        BriveVik.Drawing.Winforms.Extensions.FromGDI(ZuordnungToolstrip.ImageZuordnungsmodus),
                        System.Windows.Forms.Cursors.Arrow);
                }
                catch
                {
                    // On failure bitmap cursors are switched off globally. This access returns
                    // null, and the next one takes the predefined-cursor branch.
                    BriveVik.Common.Graphics.Cursors.BitmapCursor.Enabled = false;
                }
                return s_modeCursor;
            }
        }

        public override System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return ModeCursor;
            }
        }
        #endregion

        #region schachtelmode

        /// <summary>
        /// Exists to expose the protected OnMouseMove of DefaultMode, so moves can be forwarded to
        /// it.
        /// </summary>
        class _MyInnerDefaultMode : DefaultMode
        {
            public _MyInnerDefaultMode(WindowlessHostControl wh)
                : base(wh)
            { }

            public void SimulataMouseMove(MouseEventArgsF e)
            {
                OnMouseMove(e);
            }
        }

        /// <summary>
        /// While null, status text is ignored and plain moves are not forwarded.
        /// </summary>
        private IStatusReportCallback m_src = null;
        public IStatusReportCallback StatusReportCallback
        {
            get { return m_src; }
            set { m_src = value; }
        }

        #endregion
    }
}
