/*
 * Lets the user select, move and reshape a line-shaped windowless component with the mouse and the
 * arrow keys. When a component is assigned, the handler caches its parent container and, for
 * components in Move size mode, builds two square handle icons at the line's start and end.
 * HitTest decides whether a point hits a handle (LineStart or LineEnd) or the line body (Move).
 * HandleMouseDown takes a snapshot of the endpoints in pixels, HandleMouseMove shifts working
 * copies by the mouse offset, and HandleMouseUp writes them back into the model. Pixel and model
 * coordinates are converted through the parent's child-specific transform and the component's
 * outer composite transform.
 */
using System;
using System.Windows.Forms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Selektion;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.Geometry;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Services;


namespace BriveVik.WindowlessComponents.Special.Mouse.Selektion
{
    /// <summary>
    /// One clickable handle bitmap: where it is drawn in pixels, the cursor meant for it, and the
    /// SizeMode reported when it is hit.
    /// </summary>
    class IconInfo
    {
        public Rectangle position;
        public IBitmap image;
        public Cursor cursor;

        public SizeMode Mode;

        public IBitmap Image
        {
            get { return image; }
            set { image = value; }
        }

        /// <summary>
        /// Maps the point into bitmap coordinates, scaling when the drawn rectangle differs from
        /// the bitmap size. It reports Mode only on a pixel that is not Color.Empty; hidden icons
        /// and all other points return none.
        /// </summary>
        public SizeMode HitTest(Point pt)
        {
            if (!Visible)
                return SizeMode.none;
            if (position.Contains(pt))
            {
                Point ptImage = new Point(pt.X - position.X, pt.Y - position.Y);
                if (position.Size != image.Size)
                {
                    // Multiplying before dividing keeps integer precision: with a 16x16 rectangle
                    // showing an 8x8 bitmap, offset (10,6) becomes (5,3).
                    ptImage.X *= image.Size.Width;
                    ptImage.X /= position.Size.Width;
                    ptImage.Y *= image.Size.Height;
                    ptImage.Y /= position.Size.Height;
                }
                if (ptImage.X < 0 || ptImage.X >= image.Width ||
                        ptImage.Y < 0 || ptImage.Y >= image.Height)
                    return SizeMode.none;
                Color c = image.GetPixel(ptImage.X, ptImage.Y);
                if (c != Color.Empty)
                    return Mode;
            }
            return SizeMode.none;
        }

        public bool Visible = true;
    }

    class LinearSizeSelectionHandler : ISizeSelectionHandler
    {
        /// <summary>
        /// Handle icons built when WindowlessComponent is assigned. The array is null until then,
        /// so drawing and hit testing need a component set first.
        /// </summary>
        IconInfo[] icons;
        WindowlessContainer m_CurrentContainer;

        WindowlessComponent wc;
        ILinearComponent lc;

        protected SizeMode m_currentMode;


        public SizeMode CurrentMode
        {
            get { return m_currentMode; }
            set { m_currentMode = value; }
        }

        Rectangle m_SelectionBounds;

        public Rectangle CurrentBounds
        {
            get
            {
                Rectangle r = Rectangle.EmptyGstv;
                r.Insert(PixStartPoint);
                r.Insert(PixEndPoint);
                return r;
            }
            set
            {
            }
        }

        public Rectangle SelectionBounds
        {
            get
            {
                return m_SelectionBounds;
            }
            set
            {
                m_SelectionBounds = value;
            }
        }


        public int IconSize { get; } = SizeSelectionHandler.DefaultIconSize;

        Point PixStartPoint
        {
            get
            {
                // Model point to pixels: first the parent's child-specific transform, then the
                // component's outer composite transform, rounded up to whole pixels.
                PointF pt = lc.StartPoint.TransformPoint(wc.Parent.GetChildSpecificTransform(wc));
                pt = pt.TransformPoint(wc.OuterCompositeTransform);
                return pt.Ceiling();
            }
            set
            {
                // Runs the getter's path backwards: the inverse outer transform first, then the
                // parent's inverse child-specific transform.
                PointF ptValue = new PointF(value).TransformPoint(wc.OuterInverseCompositeTransform);
                ptValue = ptValue.TransformPoint(wc.Parent.GetChildSpecificInverseTransform(wc));
                lc.StartPoint = ptValue;
            }
        }

        Point PixEndPoint
        {
            get
            {
                PointF pt = lc.EndPoint.TransformPoint(wc.Parent.GetChildSpecificTransform(wc));
                pt = pt.TransformPoint(wc.OuterCompositeTransform);
                return pt.Ceiling();
            }
            set
            {
                PointF ptValue = new PointF(value).TransformPoint(wc.OuterInverseCompositeTransform);
                ptValue = ptValue.TransformPoint(wc.Parent.GetChildSpecificInverseTransform(wc));
                lc.EndPoint = ptValue;
            }
        }

        /// <summary>
        /// Converts both pixel points to model space the same way as the PixStartPoint and
        /// PixEndPoint setters. Both are assigned inside one BeginInit/EndInit pair, so the
        /// component gets both ends as one update; Invalidate is called once before and once after.
        /// </summary>
        void SetPixelStartEnde(Point ptPixStartPoint, Point ptPixEndPoint)
        {
            Matrix mat = wc.OuterInverseCompositeTransform;
            PointF ptStart = new PointF(ptPixStartPoint.X, ptPixStartPoint.Y).TransformPoint(mat);
            PointF ptEnde = new PointF(ptPixEndPoint.X, ptPixEndPoint.Y).TransformPoint(mat);
            Matrix mat2 = wc.Parent.GetChildSpecificInverseTransform(wc);
            ptStart = ptStart.TransformPoint(mat2);
            ptEnde = ptEnde.TransformPoint(mat2);
            wc.Invalidate();
            wc.BeginInit();
            try
            {
                lc.StartPoint = ptStart;
                lc.EndPoint = ptEnde;
            }
            finally
            {
                // Being in the finally block, EndInit is paired with BeginInit even when an
                // assignment throws.
                wc.EndInit();
                wc.Invalidate();
            }
            Telemetry.LogAction("LinearSelectionHandler: SetPixcelStartEnde");
        }


        public WindowlessComponent WindowlessComponent
        {
            get
            {
                return wc;
            }
            set
            {
                // Any non-null component that does not implement ILinearComponent is rejected.
                // Null clears the component, the linear view and the container.
                if (value != null && !(value is ILinearComponent))
                    throw new Exception("");
                wc = value;
                lc = value as ILinearComponent;
                m_CurrentContainer = null;
                if (wc == null)
                    return;
                m_CurrentContainer = wc.Parent;
                // Only components in Move size mode get the two drag handles. Every other mode
                // gets an empty icon array, so no handle can be hit.
                if (wc.SizeMode == BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.Move)
                {
                    icons = new IconInfo[2];
                    IBitmap b = Resources.Box.FromGDI();
                    icons[0] = new IconInfo();
                    // Centres the icon on the endpoint, shifted by one pixel: with an IconSize of
                    // 8 and a start at (100,50), the icon covers (97,47) to (105,55). Positions
                    // come from the endpoints as they are at assignment.
                    icons[0].position = new Rectangle(PixStartPoint.X - IconSize / 2 + 1,
                        PixStartPoint.Y - IconSize / 2 + 1, IconSize, IconSize);
                    icons[0].Image = b;
                    icons[0].cursor = Cursors.SizeAll;
                    icons[0].Mode = SizeMode.LineStart;
                    icons[1] = new IconInfo();
                    icons[1].position = new Rectangle(PixEndPoint.X - IconSize / 2 + 1,
                        PixEndPoint.Y - IconSize / 2 + 1, IconSize, IconSize);
                    icons[1].Image = b;
                    icons[1].cursor = Cursors.SizeAll;
                    icons[1].Mode = SizeMode.LineEnd;
                    return;
                }
                icons = new IconInfo[0];
            }
        }

        public void DrawFrame(IGraphics g)
        {
            SelectionFrame.DrawHatchSelectionLine(g, PixStartPoint, PixEndPoint, SelectionFrame.HatchSelectionPenDefaultPixelWidth); 
            foreach (IconInfo info in icons)
            {
                if (info.Visible)
                    g.DrawImageUnscaled(info.Image, info.position);
            }
        }

        public void DrawParentFrame(IGraphics g)
        {
            if (wc.Parent == null)
                return;
            SelectionFrame.DrawDotedSelectionFrame(g, SizeSelectionHandler.GetBounds(wc.Parent)); 
        }

        /// <summary>
        /// Uses currStart and currEnd, the drag positions in progress, so the reversible feedback
        /// follows the mouse before anything is written to the model.
        /// </summary>
        public IGraphicsPath GetCurrentReversibleFrame(IDrawingFactory drawingFactory)
        {
            IGraphicsPath path1 = drawingFactory.CreateGraphicsPath(FillMode.Alternate);
            path1.AddLine(currStart, currEnd);
            return path1;
        }

        /// <summary>
        /// Drag state: the press position, whether a press is in progress, the working endpoints,
        /// and the endpoints as they were at the press.
        /// </summary>
        Point startPoint;
        bool isMouseDown;
        Point currStart;
        Point currEnd;
        Point origStart;
        Point origEnd;

        public void HandleMouseDown(MouseEventArgsF e)
        {
            PointF ptF = e.Point;
            Point pt = ptF.Ceiling();
            origStart = currStart = PixStartPoint;
            origEnd = currEnd = PixEndPoint;
            startPoint = pt;
            // When several objects are selected or the component can't be dragged, the cursor is
            // clipped to the container's screen rectangle.
            if ((WindowlessComponent.Control.SelectedObjects.Count > 1) ||
                (!WindowlessComponent.CanDrag))
            {
                // Container bounds go to control pixels through its composite transform, are
                // rounded up, and are then mapped to screen coordinates, which Cursor.Clip
                // expects.
                RectangleF rt = m_CurrentContainer.Location.Bounds.TransformRect(m_CurrentContainer.CompositeTransform);
                System.Drawing.Rectangle rt2 = rt.Ceiling().ToGDI();
                rt2 = ((Control)m_CurrentContainer.Control).RectangleToScreen(rt2);
                Cursor.Clip = rt2;
            }
            isMouseDown = true;
        }

        public void HandleMouseUp(MouseEventArgsF e)
        {
            Cursor.Clip = System.Drawing.Rectangle.Empty;
            SetPixelStartEnde(currStart, currEnd);
            isMouseDown = false;
        }

        public void HandleKeyDown(KeyEventArgsF e)
        {
            int dx, dy;
            dx = dy = 0;
            // A read-only host leaves the key unhandled and the component unchanged.
            if (WindowlessComponent != null &&  
                 WindowlessComponent.Control is WindowlessHostControl &&
                 ((WindowlessHostControl)WindowlessComponent.Control).ReadOnly)
                return;

            switch (e.KeyEventArgs.KeyCode)
            {
                case Keys.Left:
                    dx = -1; break;
                case Keys.Right:
                    dx = 1; break;
                case Keys.Up:
                    dy = -1; break;
                case Keys.Down:
                    dy = 1; break;
            }

            if (dx == 0 && dy == 0)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;

            // Arrow keys move the whole component by one unit of its root location, and the
            // translated clone is assigned back as the new location.
            ParallelogramF rt2 = WindowlessComponent.RootLocation.CloneTyped();
            rt2 = rt2.Translate(dx, dy);

            WindowlessComponent.RootLocation = rt2;
        }

        public void HandleShiftStateChanged(KeyEventArgsF e)
        {
        }

        public Rectangle NewBounds
        {
            get { return CurrentBounds; }
        }

        /// <summary>
        /// Ends the drag without calling SetPixelStartEnde, so the model keeps the endpoints it had
        /// before the press.
        /// </summary>
        public void CancelMove()
        {
            Cursor.Clip = System.Drawing.Rectangle.Empty;
            isMouseDown = false;
        }

        Point CheckMousePos(Point pt)
        {
            return pt;
        }

        public event MouseEventHandlerF InitiateDragDrop;

        /// <summary>
        /// Raised only while a press is in progress, the container has a parent, the host is
        /// writable, the component can be dragged, and the mouse, in container coordinates, lies
        /// outside the container's scaled location.
        /// </summary>
        void OnInitiateDragDrop(MouseEventArgsF e)
        {
            if (m_CurrentContainer.Parent == null ||
                     !isMouseDown)
                return;
            if (WindowlessComponent != null &&
                 WindowlessComponent.Control is WindowlessHostControl &&
                 ((WindowlessHostControl)WindowlessComponent.Control).ReadOnly)
                return;

            // Wenn die Componente nicht innerhalb ihrer parent liegt, und der Benutzer will sie bewegen 
            // Startet dragDrop
            PointF pt = e.Point.TransformPoint(m_CurrentContainer.OuterInverseCompositeTransform);

            if (WindowlessComponent.CanDrag && !m_CurrentContainer.ScaledLocation.Contains(pt))
            {
                if (InitiateDragDrop != null)
                    InitiateDragDrop(this, e);
            }
        }

        /// <summary>
        /// Does nothing when the component can't move or the parent locks its children. The offset
        /// from the press point moves both working endpoints in Move mode and only one in LineStart
        /// or LineEnd mode: a press at (100,100) and the mouse at (110,95) give (10,-5), which
        /// moves an original end of (200,50) to (210,45).
        /// </summary>
        public void HandleMouseMove(MouseEventArgsF e)
        {
            if (!wc.IsMoveable() ||
                 wc.Parent.LockChilds)
                return;
            Point pt = e.Point.Ceiling();
            pt = CheckMousePos(pt);

            BriveVik.Common.Interfaces.ControlBehaviour.SizeMode sizeMode = wc.SizeMode;

            Size d = new Size(pt.X - startPoint.X, pt.Y - startPoint.Y);
            if (CurrentMode == SizeMode.Move)
            {
                Point q = origStart;
                q.X += d.Width;
                q.Y += d.Height;
                currStart = q;
                q = origEnd;
                q.X += d.Width;
                q.Y += d.Height;
                currEnd = q;
                OnInitiateDragDrop(e);
            }
            if (CurrentMode == SizeMode.LineEnd)
            {
                Point q = origEnd;
                q.X += d.Width;
                q.Y += d.Height;
                currEnd = q;
            }
            if (CurrentMode == SizeMode.LineStart)
            {
                Point q = origStart;
                q.X += d.Width;
                q.Y += d.Height;
                currStart = q;
            }
        }

        /// <summary>
        /// Handles are tested first, so a click on a handle wins over the line body. Handle hits
        /// are also checked before the IsMoveable test.
        /// </summary>
        public SizeMode HitTest(Point point)
        {
            if (wc.HideSelection || wc.Parent.LockChilds)
                return SizeMode.none;

            SizeMode s;
            foreach (IconInfo di in icons)
            {
                s = di.HitTest(point);
                if (s != SizeMode.none)
                    return s;
            }

            RectangleF rt = RectangleF.EmptyGstv;
            rt.Insert(PixStartPoint);
            rt.Insert(PixEndPoint);

            if (!wc.IsMoveable())
                return SizeMode.none;

            // The endpoints' bounding box, enlarged by IconSize on each side, filters points
            // before the component's own hit test and the distance check.
            rt.Inflate(IconSize, IconSize);
            if (rt.Contains(point))
            {
                HitTestArgs args = new HitTestArgs(point, HitTestAccuracy.Root);
                // The args are transformed into the component's space for its hit test and
                // restored in the finally block, whatever the result.
                args.Transform(wc, TransformMethod.NativeToParentToClient);
                try
                {
                    if (wc.HitTest(args))
                    {
                        return SizeMode.Move;
                    }
                }
                finally
                {
                    args.Retransform();
                }
                // Catches a thin line: a point closer than IconSize to the line counts as Move.
                // For a line from (0,0) to (100,0) and an IconSize of 8, the point (50,5) is 5
                // away and hits.
                LineF l = new LineF(PixStartPoint, PixEndPoint);
                double d = l.Distance(point);
                if (d < IconSize)
                    return SizeMode.Move;
            }
            return SizeMode.none;
        }

        private Pen pen = new Pen(Brushes.Black, 0);
    }
}
