/*
 * Lets the user enter a polygon with left clicks on the host and passes it to the derived class's
 * Finish when the selection ends. The polygon counts as closed when, after at least three points,
 * a click lands near the first point, or on a double-click; the evaluation itself runs on the
 * following mouse up. The context menu or FinishMode can also end the selection, and Escape
 * cancels it. Committed edges are painted solid and the rubber-band edge to the mouse dashed,
 * through the base auxiliaries hooks, and only the changed segments are invalidated. Points are
 * held in host coordinates and are re-mapped whenever the root viewport changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Geometry;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
	/// <summary>
	/// Ist ein modaler AdjustMode
	/// </summary>
	public abstract class ClickPolyMode : ActivatedMouseMode, IStatusReporter, IMouseModeSupportsFinish
    {
        #region members
        /// <summary>
        /// Distance in host units, on each axis, within which a click counts as hitting the first
        /// point; see PointsNear.
        /// </summary>
        private const float toleranz = 3f;

        #endregion

        /// <summary>
        /// Extra context menu entries added by callers, keyed by caption; the dictionary is created
        /// on the first AddContextMenuCommand.
        /// </summary>
        private Dictionary<string, System.EventHandler> _externalCommands;

        /// <summary>
        /// Set on a mouse down that closes the polygon and on a double-click; OnMouseUp then clears
        /// it and calls EndSelection.
        /// </summary>
        protected bool m_SelectionFinishing = false;
        /// <summary>
        /// Last rounded mouse position, used to skip repeated move events that land on the same
        /// pixel.
        /// </summary>
        private Point lastMouseMove;
        private IStatusReportCallback m_src;

        // das gezeichnete Polygon das geschlossen wird
        protected PolygonF m_polygon = new PolygonF();

        /// <summary>
        /// Root transform in effect when the points were last mapped; ZoomChanged compares against
        /// it and updates it.
        /// </summary>
        private Matrix m_lastRootTransform;

        protected abstract void Finish(PolygonF poly);

        // Konstruktor
        public ClickPolyMode(WindowlessHostControl c) : base(c)
        {
            ((BriveVik.WindowlessComponents.WindowlessZoomableContainer)Host.Root).ViewportChanged += this.ZoomChanged;
            // Host.Root must be a WindowlessZoomableContainer, otherwise the cast above throws;
            // Dispose removes the same subscription again.
            this.m_lastRootTransform = Host.Root.Transform;

            // Anzeige des Hinweistexts
            this.ModeHint = BriveVik.WindowlessComponents.Special.Properties.Resources.MsgMouseMode;
        }
        /// <summary>
        /// Free end of the rubber band that follows the mouse; PointF.Empty means there is none.
        /// </summary>
        protected PointF AdditionalPoint
        {
            get;
            set;
        }

        /// <summary>
        /// When true, AddLooseAuxiliaries also draws the closing line back to the first point.
        /// </summary>
        protected bool VerbindungZeichnen
        {
            get;
            set;
        }

        /// <summary>
        /// Only from two points upward are there edges to draw.
        /// </summary>
        protected virtual void AddCommittedAuxiliaries(IGraphicsPath graphicsPath)
        {
            if (this.m_polygon.Points.Length >= 2)
                graphicsPath.AddLines(m_polygon.Points);
        }

        /// <summary>
        /// Expects at least one point in m_polygon, because Last and First are read here.
        /// </summary>
        protected virtual void AddLooseAuxiliaries(IGraphicsPath graphicsPath)
        {
            var lastPoint = m_polygon.Points.Last();

            // durchzieht
            if (!AdditionalPoint.IsEmpty)
            {
                graphicsPath.AddLine(m_polygon.Points.Last(), AdditionalPoint);
                lastPoint = AdditionalPoint;
            }

            if (VerbindungZeichnen)
                graphicsPath.AddLine(lastPoint, m_polygon.Points.First());
        }

        /// <summary>
        /// Sealed so that the same committed plus loose path is used both by the base UpdateView
        /// and for invalidation.
        /// </summary>
        protected sealed override IGraphicsPath GetCurrentAuxiliaries(IDrawingFactory drawingFactory)
        {
            var path = drawingFactory.CreateGraphicsPath(FillMode.Winding);
            AddCommittedAuxiliaries(path);
            AddLooseAuxiliaries(path);

            return path;
        }

        /// <summary>
        /// Draws the committed edges with the auxiliaries pen and the loose edges with a DashDot
        /// clone of it, so the pen that is later released stays unchanged.
        /// </summary>
        protected override void PaintAuxiliaries(IGraphics g)
        {
            PointF[] pointsCommited = null;
            Point[] pointsLoose = null;

            // Zeichnen des Polygons
            pointsCommited = m_polygon.Points;
            Pen pen = GetAuxiliariesPen();

            try
            {
                using (var path = g.DrawingFactory.CreateGraphicsPath(FillMode.Winding))
                {
                    AddCommittedAuxiliaries(path);
                    g.DrawPath(pen, path);
                }
                using (var dashedPen = (Pen)pen.Clone())
                {
                    dashedPen.DashStyle = DashStyle.DashDot;
                    using (var path = g.DrawingFactory.CreateGraphicsPath(FillMode.Winding))
                    {
                        AddLooseAuxiliaries(path);
                        g.DrawPath(dashedPen, path);
                    }
                }
            }
            finally
            {
                ReleaseAuxiliariesPen(pen);
            }

            if (pointsLoose != null)
            {
                g.FillRectangleInt(Brushes.Black, pointsLoose[0].X - 3, pointsLoose[0].Y - 3, 6, 6);
            }
        }

        /// <summary>
        /// ganzes Polygon zeichnen
        /// </summary>
        protected void UpdatePolyline() 
        {
            // Zeile neu zeichnen lassen
            (Host as System.Windows.Forms.Control)?.Invalidate();
        }

        /// <summary>
        /// Invalidates only a band about twice the pen width (at least 2) around the segment from
        /// the last committed point to freePoint. It returns early if there is no free point, no
        /// polygon yet, or the two points coincide.
        /// </summary>
        protected void UpdatePolylineFreePart(PointF freePoint)
        {
            if (freePoint.IsEmpty || this.m_polygon.PointCount == 0)
                return;

            PointF lastPoint = m_polygon.Points.Last();
            if (freePoint == lastPoint)
                return;

            using (IGraphicsPath wp = WinformsFactory.Default.CreateGraphicsPath(FillMode.Winding))
            {
                wp.AddLine(freePoint, lastPoint);
                Pen pen = GetAuxiliariesPen();
                try
                {
                    wp.Widen(Math.Max(2, pen.Width * 2)); // wegen SmootingMode.AntiAlias
                }
                finally
                {
                    ReleaseAuxiliariesPen(pen);
                }
                using (IRegion region = WinformsFactory.Default.CreateRegion(wp))
                {
                    var c = Host as System.Windows.Forms.Control;
                    if (c == null)
                        return;
                    c.Invalidate(region.ToGDI());
                }
            }
        }

        /// <summary>
        /// Strict comparison on both axes. Example: with the first point at (10,10), a click at
        /// (12,12) is near, but (12,7) is not, because dy is 3.
        /// </summary>
        private static bool PointsNear(PointF pt1, Point pt2)
        {
            float xx = Math.Abs(pt1.X - pt2.X);
            float yy = Math.Abs(pt1.Y - pt2.Y);
            return (xx < toleranz) && (yy < toleranz);
        }

        #region ContextMenu

        /// <summary>
        /// Ignored unless the mode is active; otherwise it evaluates the polygon through
        /// EndSelection.
        /// </summary>
        protected void CmdFinish(object sender, EventArgs ea)
        {
            if (!this.Active)
                return;

            EndSelection();
        }

        /// <summary>
        /// Cancels without the Active check, so Finish is skipped and the points are cleared.
        /// </summary>
        protected void CmdCancel(object sender, EventArgs ea)
        {
            EndSelection(true);
        }

        protected virtual bool FinishOnRightClickIfNoContextMenu
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A second command with the same caption replaces the first. The handler is wrapped so
        /// that it always receives this mode as sender.
        /// </summary>
        public void AddContextMenuCommand(string caption, EventHandler handler)
        {
            if (this._externalCommands == null)
            {
                this._externalCommands = new Dictionary<string, EventHandler>();
            }
            this._externalCommands[caption] = (object s, EventArgs e) => handler(this, e);
        }

        /// <summary>
        /// Menu order is always: close polygon, then the external commands, then cancel.
        /// </summary>
        protected virtual void AddContextCommands(ToolStripItemCollection items)
        {
            items.Add(BriveVik.WindowlessComponents.Special.Properties.Resources.Polygonmode_PolygonAbschliessen, null, new EventHandler(this.CmdFinish));
            if (this._externalCommands != null)
            {
                foreach (var pair in this._externalCommands)
                {
                    items.Add(pair.Key, null, pair.Value);
                }
            }
            items.Add(BriveVik.WindowlessComponents.Special.Properties.Resources.Cancel, null, new EventHandler(this.CmdCancel));
        }

        /// <summary>
        /// A new strip is built for each right click. Its disposal is posted through the host's
        /// BeginInvoke, so the strip is not disposed while its own Closed event is still running.
        /// </summary>
        protected virtual void ContextMenuRequested(MouseEventArgsF e)
        {
            var cm = new ContextMenuStrip();

            this.AddContextCommands(cm.Items);
            cm.Closed += (s, a) => ((Control)Host).BeginInvoke(new Action(cm.Dispose));

            cm.Show((Control)Host, e.Point.Ceiling().ToGDI());
        }

        #endregion

        #region MouseMode

        /// <summary>
        /// Klick setzt neuen Polygonpunkt, oder schließt das Polygon
        /// </summary>
        protected override void OnMouseDown(MouseEventArgsF e)
        {
            // Rounded up to whole pixels; this integer point is stored and compared with the first
            // point.
            var  pt = e.Point.Ceiling(); // Maustaste gedrückt

            // Linksklick
            if (e.Button == MouseButtons.Left)
            {
                // Erases the old rubber band before AdditionalPoint is cleared.
                UpdatePolylineFreePart(AdditionalPoint);

                AdditionalPoint = PointF.Empty;

                // Neuen Punkt einfügen
                var pts = m_polygon.Points.Append(new PointF(pt.X, pt.Y)).ToArray();

                // The list of points is replaced by a new PolygonF instead of being changed in
                // place.
                m_polygon = new PolygonF(pts);

                // The first click only activates the mode; later clicks invalidate around the new
                // point.
                if (!this.Active)
                {
                    ActivateMode(); // erster Mausklick bzw. Selektion begonnen
                }
                else
                {
                    UpdatePolylineFreePart(new PointF(pt.X, pt.Y));
                }

                // The closing click is itself appended, so the finished polygon ends with a point
                // near its first one. Evaluation waits for OnMouseUp.
                if ((m_polygon.PointCount >= 3) && (PointsNear(m_polygon.Points[0], pt)))
                {
                    // Das Polygon ist geschlossen und soll
                    // verarbeitet werden
                    // Der Auswertevorgang wird nach erfolgreichem 
                    // Einarbeiten des Zeilenpaintens beginnen!
                    m_SelectionFinishing = true;
                }

                this.SetMausStatus();
            }
            else if (e.Button == MouseButtons.Right)
            {
                 ContextMenuRequested(e);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Evaluates the polygon; this is the same as EndSelection(false).
        /// </summary>
        public bool EndSelection()
        {
            return this.EndSelection(false);
        }

        /// <summary>
        /// Schließt die Selection ab und wertet sie aus
        /// </summary>
        public bool EndSelection(bool cancel)
        {
            // Deactivates first, then calls Finish unless cancelled, then clears the points and
            // repaints the whole host; the result is always true.
            DeactivateMode();

            if (!cancel)
            {
                Finish(m_polygon);
            }
            
            this.ClearTemporaries();
            this.UpdatePolyline(); // Zeile neu zeichnen lassen

            return true;
        }

        /// <summary>
        /// Overrides that keep extra points should reset them here as well.
        /// </summary>
        protected virtual void ClearTemporaries()
        {
            this.m_polygon = new PolygonF();
        }

        /// <summary>
        /// Drag überspringen wir, weil wir keine Modifikation vorhaben
        /// Wir machen also gar nicht wie bei allen anderen Aktionen auf den Ziehvorgang
        /// aufmerkam. Entsprechend wird in der Host-Control auch nicht sofort ein Redraw
        /// angestoßen, sondern erst wenn der Benutzer seinen Mausklick komplettiert hat.
        /// </summary>
        /// <param name="mea"></param>
        protected override void OnMouseDrag(MouseEventArgsF mea)
        {
            mea.Handled = true;
        }

        /// <summary>
        /// Verhindert Weitergabe der Hover-Ereignisse
        /// </summary>
        /// <param name="mea"></param>
        protected override void OnMouseHover(MouseEventArgsF mea)
        {
            mea.Handled = true;
        }


        /// <summary>
        /// setzt den Polygonpunkt und schließt die Selektion ab
        /// </summary>
        /// <param name="mea"></param>
        protected override void OnMouseDoubleClick(MouseEventArgsF mea)
        {
            // Treats the double-click as one more click and then marks the selection for
            // evaluation on mouse up, but only if the mode is still active. The status is
            // refreshed only when the click changed the active state.
            bool wasActive = Active;
            OnMouseDown(mea);
            
            if (Active)
            {
                m_SelectionFinishing = true;
            }

            if(wasActive!=Active)
                SetMausStatus();

            mea.Handled = true;
        }

        protected override void OnKeyPress(KeyPressEventArgsF e)
        {
            e.Handled = true;
        }

        protected override void OnKeyUp(KeyEventArgsF e)
        {
            // Escape cancels an active selection. Every key event is marked handled, whether or
            // not it is Escape.
            if (e.KeyEventArgs.KeyCode == Keys.Escape)
            {
                if (Active)
                {
                    EndSelection(true);
                }
            }
            e.Handled = true;

        }

        protected override void OnKeyDown(KeyEventArgsF e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Right or middle button moves are swallowed. Otherwise the rubber band is moved: the old
        /// segment is invalidated, the new free point is set, and the new segment is invalidated.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgsF e)
        {
            var pt = e.Point.Ceiling();

            // Wenn eine andere Taste als die linke gedrückt ist
            // wird nichts gemacht. Der Benutze mag sich beim Auswahlvorgang
            // aus Versehen vertan haben.

            if ((e.Button == MouseButtons.Right) || (e.Button == MouseButtons.Middle))
            {
                e.Handled = true;
                return;
            }

            // Equal rounded points are skipped, so sub-pixel movement causes no repaint.
            if (pt == this.lastMouseMove)
            {
                e.Handled = true;
                return;
            }
            lastMouseMove = pt;
            UpdatePolylineFreePart(AdditionalPoint);
            AdditionalPoint = new PointF(pt.X, pt.Y);
            UpdatePolylineFreePart(AdditionalPoint);

            e.Handled = true;
        }

        protected override void OnMouseUp(MouseEventArgsF e)
        {
            // Drops the free point, so no rubber-band edge remains while the button is up.
            AdditionalPoint = PointF.Empty;

            if (m_SelectionFinishing)
            {
                m_SelectionFinishing = false;
                this.EndSelection();
            }
            e.Handled = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Da das Polygon schon auf dem Layout
            // gezeichnet wird
            // brauchen wir nichts zu tun
        }
        #endregion

        #region cursor
        public override System.Windows.Forms.Cursor Cursor
        {
           get
            {
                return Cursors.Default;
            }
        }
        #endregion

        public override void Dispose()
        {
            ((BriveVik.WindowlessComponents.WindowlessZoomableContainer)Host.Root).ViewportChanged -= this.ZoomChanged;
            base.Dispose();
        }

        #region IStatusReporter Members

        /// <summary>
        /// Shows the mode hint plus the polygon circumference converted into the selection target's
        /// units. It does nothing without a status callback or selection target, and uses the
        /// target's own formatter when it implements IGeometricFormatter.
        /// </summary>
        protected virtual void SetMausStatus()
        {
            // Keine Nachricht - Aufruf überflüssig
            if (this.m_src == null)
                return;

            // das Layout auf das die Anfrage statt finden soll.
            WindowlessContainer cont = this.Host.SelectionTarget;

            if (cont == null)
                return;

            double umfang = m_polygon.Circumference;
            // Circumference is measured in host units, so it is scaled back through the inverse
            // composite transform before formatting.
            float locMeter = cont.InverseCompositeTransform.TransformSize((float)umfang);

            string meterString = null;

            if (cont is IGeometricFormatter)
                meterString = (cont as IGeometricFormatter).FormatDistance(locMeter);
            else
                meterString = DefaultFormatter.FormatDistance(locMeter);

            this.m_src.SetStatus(this.ModeHint,
                string.Format("{0}: {1}", BriveVik.WindowlessComponents.Special.Properties.Resources.Umfang, meterString));
        }

        public IStatusReportCallback StatusReportCallback
        {
            get
            {
                return this.m_src;
            }
            set
            {
                m_src = value;
            }
        }

        #endregion

        #region ZoomChanged

        /// <summary>
        /// Undoes the previous root transform and applies the current one in a single matrix, so
        /// points stored in host coordinates stay on the same model positions after zoom or pan.
        /// </summary>
        private void ZoomChanged(object sender, EventArgs e)
        {
            Matrix m = Host.Root.Transform;
            if (object.Equals(m_lastRootTransform, m))
                return;

            var mat = m_lastRootTransform.Inverted();
            mat.Multiply(m, MatrixOrder.Append);
            this.TransformMousePoints(mat);
            m_lastRootTransform = m;
        }

        /// <summary>
        /// Overrides that store further points in host coordinates should map them with m too.
        /// </summary>
        protected virtual void TransformMousePoints(Matrix m)
        {
            if (m_polygon != null)
            {
                this.m_polygon = m_polygon.Transform(m);
            }

            if (!this.AdditionalPoint.IsEmpty)
            {
                AdditionalPoint = AdditionalPoint.TransformPoint(m);
            }

        }

        #endregion

        #region IMouseModeSupportsFinish Members

        /// <summary>
        /// Has no effect while the mode is inactive; otherwise it ends or cancels through
        /// EndSelection.
        /// </summary>
        public void FinishMode(bool cancel)
        {
            if (!this.Active)
                return;

            this.EndSelection(cancel);
        }

        public bool RestoreDefaultModeOnFinish { get; set; }

        #endregion
    }
}
