/*
 * Manages the interactive selection frame of one windowless component. It lays out grab handles
 * around the component's marker bounds, draws the hatched frame and its handles, hit-tests points
 * against them, and turns mouse and key input into move, resize and rotate operations. Setting
 * WindowlessComponent drops the cached layout, and the next EnsureInitialized call rebuilds
 * ControlRect, IconRect and the handle array from CurrentBounds. A drag runs in a fixed order:
 * HandleMouseDown records the start point and the preview rectangle or angle, HandleMouseMove
 * updates that preview according to CurrentMode, GetCurrentReversibleFrame renders it, and
 * HandleMouseUp commits it through SetComponentRect or RotateComponentRect and then resets the
 * drag state.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Common.Controls.HighDPI;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Services;
using BriveVik.WindowlessComponents.Selektion;
using BriveVik.WindowlessComponents.Special.Mouse.SelectionMode;
using BriveVik.WinApi;
using System;
using System.IO;
using System.Windows.Forms;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Mouse.Selektion
{
    /// <summary>
    /// Two distinct enums share the name SizeMode here: the unqualified one names the handle or
    /// operation (LeftTop, Move, Rotate, none), while the fully qualified ControlBehaviour.SizeMode
    /// is the component's sizing capability (stretchable or proportional).
    /// </summary>
    internal class SizeSelectionHandler : ISizeSelectionHandler
    {
        /// <summary>
        /// Handle layout: indices 0–3 are corners, 4–7 are edge midpoints, and a rotate handle is
        /// appended at the end when supported; it is an empty array when the component may not be
        /// edited or moved.
        /// </summary>
        private IconInfo[] icons;
        /// <summary>
        /// Parent of wc, captured whenever the component is assigned; it is used to clip the cursor
        /// and to detect when the pointer leaves the container during a drag.
        /// </summary>
        private WindowlessContainer m_CurrentContainer;
        private WindowlessComponent wc;

        /// <summary>
        /// Accumulates with |= in HandleMouseMove whenever the preview size differs from
        /// CurrentBounds, so once true it stays true here.
        /// </summary>
        protected bool m_bResized;
        private bool m_bInitialized;
        private static Cursor s_rotationCursor;

        /// <summary>
        /// ControlRect is the marker rectangle that the frame is drawn on; IconRect is the same
        /// rectangle grown by IconSize on every side so it also covers the handles.
        /// </summary>
        public Rectangle ControlRect;
        public Rectangle IconRect;
        /// <summary>
        /// Mouse-down position, rounded up; every later offset and rotation angle is measured from
        /// it.
        /// </summary>
        Point startPoint;
        bool isMouseDown;
        /// <summary>
        /// Preview state of a drag: lastRevRect is the rectangle shown and committed, lastRectAngle
        /// the preview rotation in degrees, and startRectAngle the component's angle when the drag
        /// began.
        /// </summary>
        Rectangle lastRevRect;
        float lastRectAngle;
        float startRectAngle;
        public SizeMode currentMode;
        private Rectangle m_SelectionBounds;
        /// <summary>
        /// Evaluated once per instance, so a later DPI or input-mode change does not resize the
        /// handles of an existing handler.
        /// </summary>
        public int IconSize {get;} = DefaultIconSize;

        public static int DefaultIconSize
        {
            get
            {
                // Base size of 10 px is scaled by the horizontal DPI factor; for example, a factor
                // of 1.5 gives 15 px, and Metro input mode adds ExtraItemHeight before scaling.
                var factor = HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
                if (UIInputSettings.Instance.CurrentUIInputMode == UIInputModes.Metro)
                {
                    return (int)((10 + UIInputSettings.ExtraItemHeight) * factor.Width);
                }
                return (int)((10) * factor.Width);
            }
        }

        /// <summary>
        /// Returns true when the component's type (inherited attributes included) carries a
        /// DisableSizeModesAttribute whose flags contain every bit of sm; only the first such
        /// attribute is read.
        /// </summary>
        private bool DisabledByAttrib(WindowlessComponent wc, SizeMode sm)
        {
            if (wc == null) return false;
            var attribs = wc.GetType().GetCustomAttributes(typeof(DisableSizeModesAttribute), true);
            if (attribs == null || attribs.Length == 0) return false;
            var attrib = attribs[0] as DisableSizeModesAttribute;
            if (attrib == null) return false;
            return (attrib.DisabledSizeModes & sm) == sm;
        }

        /// <summary>
        /// Builds the handle layout once; later calls return at once until the WindowlessComponent
        /// setter clears m_bInitialized.
        /// </summary>
        void Initialize()
        {
            if (m_bInitialized) return;
            m_bInitialized = true;

            // CurrentBounds is either the explicit override or the computed marker bounds of wc.
            ControlRect = CurrentBounds;
            IconRect = ControlRect;
            // Example: ControlRect (100,50,200,80) with IconSize 10 gives IconRect
            // (90,40,220,100).
            IconRect.X -= IconSize;
            IconRect.Y -= IconSize;
            IconRect.Width += (IconSize * 2);
            IconRect.Height += (IconSize * 2);

            int length = 0;

            // A read-only host gets no handles at all; HitTest can then still report Move through
            // IconRect.
            if (wc != null)
            {
                if(wc.Control is WindowlessHostControl w)
                {
                    if (w.ReadOnly)
                    {
                        icons = new IconInfo[0];
                        return;
                    }
                }
            }

            // Components that cannot move, or whose parent locks its children, also get an empty
            // handle array.
            if (!wc.IsMoveable() || wc.Parent.LockChilds)
            {
                icons = new IconInfo[0];
                return;
            }
            // Holding only Shift while initializing turns a stretchable component into a
            // proportional one, which leaves just the four corner handles; any other sizing mode
            // leaves length 0 and so no resize handles.
            BriveVik.Common.Interfaces.ControlBehaviour.SizeMode mode = WindowlessComponent.SizeMode;
            if (Control.ModifierKeys == Keys.Shift && mode == BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.SizableStretchable)
                mode = BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.SizableProportional;
            if (mode == BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.SizableProportional)
                length = 4;
            if (mode == BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.SizableStretchable)
                length = 8;

            // The existing array is reused only when its length already matches; otherwise fresh
            // IconInfo objects are created, so handle state from an earlier layout is not carried
            // over.
            if (icons == null) icons = new IconInfo[0];

            if (length != icons.GetUpperBound(0) + 1)
            {
                icons = new IconInfo[length];
                for (int i = 0; i <= icons.GetUpperBound(0); i++)
                    icons[i] = new IconInfo();
            }
            // All resize handles share this one box image.
            IBitmap img = Properties.Resources.Box.FromGDI();
            if (icons.GetUpperBound(0) >= 3)
            {
                // Corner handles sit just outside ControlRect, with the +1 pulling the left and
                // top ones one pixel inward; with X=100 and IconSize 10, the left handle starts at
                // 91 while the right one starts exactly at Right.
                icons[0].position = new Rectangle(ControlRect.X - IconSize + 1, ControlRect.Y - IconSize + 1, IconSize, IconSize);
                icons[0].Image = img;
                icons[0].cursor = Cursors.SizeNWSE;
                icons[0].Mode = SizeMode.LeftTop;

                icons[1].position = new Rectangle(ControlRect.Right, ControlRect.Top - IconSize + 1, IconSize, IconSize);
                icons[1].Image = img;
                icons[1].cursor = Cursors.SizeNESW;
                icons[1].Mode = SizeMode.RightTop;

                icons[2].position = new Rectangle(ControlRect.Left - IconSize + 1, ControlRect.Bottom, IconSize, IconSize);
                icons[2].Image = img;
                icons[2].cursor = Cursors.SizeNESW;
                icons[2].Mode = SizeMode.LeftBottom;

                icons[3].position = new Rectangle(ControlRect.Right, ControlRect.Bottom, IconSize, IconSize);
                icons[3].Image = img;
                icons[3].cursor = Cursors.SizeNWSE;
                icons[3].Mode = SizeMode.RightBottom;
            }
            if (icons.GetUpperBound(0) >= 7)
            {
                // Edge handles are centred on their side; with Top 50, Height 80 and IconSize 10
                // the left handle's Y is 50 + 40 − 5 + 1 = 86.
                icons[4].position = new Rectangle(ControlRect.Left - IconSize + 1, ControlRect.Top + (ControlRect.Height / 2) - (IconSize / 2) + 1, IconSize, IconSize);
                icons[4].Image = img;
                icons[4].cursor = Cursors.SizeWE;
                icons[4].Mode = SizeMode.LeftMiddle;

                icons[5].position = new Rectangle(ControlRect.Left + (ControlRect.Width / 2) - (IconSize / 2), ControlRect.Top - IconSize + 1, IconSize, IconSize);
                icons[5].Mode = SizeMode.MiddleTop;
                icons[5].Image = img;

                icons[6].position = new Rectangle(ControlRect.Right, ControlRect.Top + (ControlRect.Height / 2) - (IconSize / 2) + 1, IconSize, IconSize);
                icons[6].Mode = SizeMode.RightMiddle;
                icons[6].Image = img;

                icons[7].position = new Rectangle(ControlRect.Left + (ControlRect.Width / 2) - (IconSize / 2), ControlRect.Bottom, IconSize, IconSize);
                icons[7].Mode = SizeMode.MiddleBottom;
                icons[7].Image = img;
            }

            //Fügt das Schild zum Rotieren hinzu
            IRotateable r = wc as IRotateable;
            // Rotation handle: a fixed 16 px icon, centred horizontally and placed 1.5 icon
            // heights above the top edge; with Top 50 its Y is 50 − 24 + 1 = 27.
            if (r != null && r.SupportsRotation)
            {
                //Bild und Icon erstellen
                int size = 16;
                IconInfo iconRotate = new IconInfo();
                iconRotate.Mode = SizeMode.Rotate;
                iconRotate.Image = XamlImageCache.Instance.GetBitmap("RotateArrow", BriveVik.Common.Resources.RotateArrow_20x12, new Size(size, size), Color.White);
                iconRotate.cursor = RotationCursor;
                iconRotate.position = new Rectangle(
                    ControlRect.Left + (ControlRect.Width / 2) - (size / 2),
                    ControlRect.Top - (size * 3 / 2) + 1,
                    size, size);

                //Am ende der Markierungen einfügen
                Array.Resize(ref icons, icons.Length + 1);
                // Appending keeps indices 0–7 stable; HitTest checks handles in array order, so
                // where handles overlap the earlier one wins.
                icons[icons.Length - 1] = iconRotate;
            }

            //Tools per Attribut deaktivieren
            for (int i = 0; i < icons.Length; i++)
            {
                // The attribute can only hide a handle; a handle that is already invisible stays
                // hidden.
                if (icons[i] != null)
                    icons[i].Visible = icons[i].Visible && !DisabledByAttrib(wc, icons[i].Mode);
            }
        }

        /// <summary>Liefert einen passend aufgelösten Cursor für die Rotation des Steuerelementes</summary>
        public static Cursor RotationCursor
        {
            // Loaded once from an embedded resource on first use and then shared by all instances
            // through the static field.
            get
            {
                if (s_rotationCursor == null)
                {
                    using (MemoryStream ms = new MemoryStream(Properties.Resources.curRotate))
                    {
                        s_rotationCursor = new Cursor(ms);
                    }
                }
                return s_rotationCursor;
            }
        }

        private void EnsureInitialized()
        {
            Initialize();
        }

        public WindowlessComponent WindowlessComponent
        {
            get { return wc; }
            // Assigning a component captures its parent and clears the cached layout so it is
            // rebuilt lazily; assigning null clears only the component and the container and
            // returns before the reset.
            set
            {
                wc = value;
                m_CurrentContainer = null;
                if (wc == null) return;
                m_CurrentContainer = wc.Parent;
                m_bInitialized = false;
                ControlRect = Rectangle.Empty;
                IconRect = Rectangle.Empty;
                icons = null;
            }
        }

        private void UpdateControlRect()
        {
        }

        /// <summary>Übergibt die RootLocation des Steuelementes und erhält die Bounds der Markierungen</summary>
        /// <param name="frtRootLocationBounds">RootLocation des Steuerelementes</param>
        /// <returns>Bounds der Markierungen</returns>

        public static Rectangle RootLocationToBounds(RectangleF frtRootLocationBounds)
        {
            // Normalizing first makes negative widths and heights positive before the margin is
            // added; an all-zero rectangle maps to Rectangle.Empty.
            RectangleF r = frtRootLocationBounds.GetNormalized();
            // Vollständig leeres Rechteck? Dann soll ein leeres Rechteck zurückgegeben werden
            if (r.X == 0 && r.Y == 0 && r.Width == 0 && r.Height == 0)
                return Rectangle.Empty;
            //Die Bounds sind quasi die RootLocation um einige Pixel vergrößert.
            Rectangle frtBounds = new Rectangle((int)r.X - 2, (int)r.Y - 2, (int)r.Width + 8, (int)r.Height + 7);
            return frtBounds;
        }

        public static RectangleF BoundsToRootLocation(Rectangle frtBounds)
        {
            // Empty-area input comes back unchanged, converted to RectangleF.
            if (frtBounds.IsAreaEmpty())
                return frtBounds;
            //Die RootLocation ist quasi die Bounds um die einigen Pixel verkleinert.
            Rectangle resultBounds = new Rectangle(frtBounds.X + 2, frtBounds.Y + 2, frtBounds.Width - 8, frtBounds.Height - 7);
            return resultBounds;
        }

        /// <summary>Gibt die Selektionsmarkierungsbounds der übermittelten Komponente zurück.</summary>
        /// <param name="c">Die Komponente ohne Relative Bounds</param>
        /// <returns>Bounds</returns>
        public static Rectangle GetBounds(WindowlessComponent c)
        {
            // Marker bounds come from the component's scaled root location plus the fixed margins.
            return RootLocationToBounds(WindowlessComponentExtensionMethods.GetScaledRootLocation(c).Bounds);
        }

        /// <summary>Liefert die aktuellen Bounds des Markiers (aktuelle Position der Komponente mitsamt der Markierungen)</summary>
        /// <value>Bounds</value>
        public Rectangle CurrentBounds
        {
            get
            {
                // A non-empty value set through the setter overrides the computed bounds;
                // otherwise they are recomputed from wc on every read.
                if (!m_CurrentBounds.IsEmpty)
                    return m_CurrentBounds;
                return GetBounds(wc);
            }
            set
            {
                // The setter updates ControlRect but not IconRect or the handle positions, which
                // are only laid out again after the next reset and EnsureInitialized.
                m_CurrentBounds = value;
                ControlRect = m_CurrentBounds;
            }
        }

        /// <summary>Zeichnet den Markierungsrahmen des ISizeSelectionHandlers</summary>
        public void DrawFrame(IGraphics g)
        {
            // The handles draw unscaled when the image already has the slot size (box images at
            // IconSize, the 16 px rotate icon), and scaled otherwise.
            EnsureInitialized();
            
            try
            {
                SelectionFrame.DrawHatchSelectionFrame(g, ControlRect, SelectionFrame.HatchSelectionPenDefaultPixelWidth);

                foreach (IconInfo i in icons)
                {
                    if (i.Visible == true)
                    {
                        //Schnelleres Zeichnen einrichten. Normalzustand: die Bitmaps sind immer gleich groß, egal wo sie sind
                        if (i.Image.Size == i.position.Size)
                            g.DrawImageUnscaled(i.Image, i.position);

                        //Ansonsten skalieren
                        else g.DrawImage(i.Image, i.position);
                    }
                }
            }
            catch (System.OverflowException) { }
        }

        /// <summary>Zeichnet die Markierungen des Eltern-Rahmen der übergebenen Komponente</summary>
        public void DrawParentFrame(IGraphics g)
        {
            // Draws the dotted frame around the parent container's marker bounds; it does nothing
            // for a top-level component.
            EnsureInitialized();
            if (wc.Parent == null) return;
            SelectionFrame.DrawDotedSelectionFrame(g, GetBounds(wc.Parent));
        }

        /// <summary>
        /// Builds the drag preview path from lastRevRect and lastRectAngle; it returns null when wc
        /// has no parent.
        /// </summary>
        public IGraphicsPath GetCurrentReversibleFrame(IDrawingFactory drawingFactory)
        {
            EnsureInitialized();
            if (wc.Parent == null) return null;

            IGraphicsPath gp = drawingFactory.CreateGraphicsPath(FillMode.Alternate);

            //Rectangle auf dem Graphics-Path im Rectangle
            if (lastRectAngle == 0)
            {
                gp.AddRectangle(lastRevRect);
                AddMidpointCross(gp, lastRevRect.GetCenter(), SelectionFrame.HatchSelectionPenDefaultPixelWidth);
                return gp;
            }

            //Rotierte Variante des Rectangles im Rectangle
            ParallelogramF r = new ParallelogramF(lastRevRect);
            r = r.Rotate(lastRectAngle, lastRevRect.GetCenter());
            gp.AddPolygon(r.Corners);
            AddMidpointCross(gp, r.Pivot.Ceiling(), SelectionFrame.HatchSelectionPenDefaultPixelWidth);
            return gp;
        }

        /// <summary>
        /// Adds an X of half-size nOffset at the midpoint, each stroke as its own figure, plus a
        /// zero-length figure at the centre; centre (50,50) with offset 2 gives strokes
        /// (48,48)-(52,52) and (48,52)-(52,48).
        /// </summary>
        private static void AddMidpointCross(IGraphicsPath gp, Point ptMidpoint, int nOffset)
        {
            gp.StartFigure();
            gp.AddLine(ptMidpoint.X - nOffset, ptMidpoint.Y - nOffset, ptMidpoint.X + nOffset, ptMidpoint.Y + nOffset);
            gp.CloseFigure();
            gp.StartFigure();
            gp.AddLine(ptMidpoint.X - nOffset, ptMidpoint.Y + nOffset, ptMidpoint.X + nOffset, ptMidpoint.Y - nOffset);
            gp.CloseFigure();

            gp.StartFigure();
            gp.AddLine(ptMidpoint.X, ptMidpoint.Y, ptMidpoint.X, ptMidpoint.Y);
            gp.CloseFigure();
        }
        //------------------ Angepasst für Karten ----------------------

        /// <summary>Gibt an, welche Position gerade im Zugriff ist.</summary>
        public SizeMode CurrentMode
        {
            // Selects which branch HandleMouseMove and HandleMouseUp apply, such as a corner
            // resize, Move or Rotate.
            get { return currentMode; }
            set { currentMode = value; }
        }

       
        /// <summary>Liefert die Rechteckgrenzen, innerhalb der sich die Markierung und die Komponente bewegen dürfen.</summary>
        public Rectangle SelectionBounds
        {
            get { return m_SelectionBounds; }
            set { m_SelectionBounds = value; }
        }

        //------------------ Events zum steuern der Komponente ----------------------

        /// <summary>Definiert und speichert den aktuellen Markenmodus</summary>
        /// <param name="e">Mausereignisse während der Aktion</param>
        public void HandleMouseDown(MouseEventArgsF e)
        {
            EnsureInitialized();
            // The start point is rounded up to whole pixels, as are the points used in later mouse
            // handling, so offsets are integral.
            Point p = e.Point.Ceiling();


            lastRevRect = CurrentBounds;
            startPoint = p;

            //Bei Komponenten die nicht duplizierbar sind den Mauszeiger im Fenster behalten
            bool dragAllowed = true;
            IRotateable rotBase = null;
            // A single non-draggable selected object disables dragging for the whole selection; in
            // rotate mode the first selected object that implements IRotateable supplies the start
            // angle, and objects that do not implement it are skipped.
            foreach (WindowlessComponent c in WindowlessComponent.Control.SelectedObjects)
            {
                    if (!c.CanDrag)
                        dragAllowed = false;

                    //Zu rotierende Komponente für den Markierungswinkel speichern
                    if(currentMode == SizeMode.Rotate && rotBase == null)
                    {
                        rotBase = c as IRotateable;
                    }
                }
            if (!dragAllowed)
            {
                // When the cursor must stay inside the container, it is clipped to the container's
                // movable area mapped to outer coordinates and then to screen coordinates; an
                // empty area returns early, leaving isMouseDown false and the rotation start
                // values untaken.
                ParallelogramF compRect = m_CurrentContainer.GetMovableArea(); //Bereich, wo sich der Mauszeiger in den Elternkontainer bewegen darf
                if (compRect.IsEmpty()) return;
                
                //Inhaltsbereich im Elternkontainer (für den Markierungsrahmen) um den Inhaltsversatz des Elternkontainers nach unten skalieren 
                RectangleF outerComp = compRect.Transform(m_CurrentContainer.OuterCompositeTransform).Bounds;
                System.Drawing.Rectangle s = ((Control)m_CurrentContainer.Control).RectangleToScreen(outerComp.Ceiling().ToGDI());
                Cursor.Clip = s;
            }

            //Rotiert die Komponente
            if (currentMode == SizeMode.Rotate && rotBase != null && rotBase.SupportsRotation)
            {
                // Rotation previews use the unrotated bounds in outer coordinates, so the
                // parallelogram can be turned by lastRectAngle from a clean rectangle.
                RectangleF bnd = rotBase.GetUnrotatedBounds();
                Matrix outerMatrix = ((WindowlessComponent)rotBase).CompositeTransform;
                bnd = bnd.TransformRect(outerMatrix); 
                lastRevRect = bnd.Ceiling();
                startRectAngle = rotBase.Angle;
                // In a Y-mirrored transform the angle is negated so the preview turns in the same
                // screen direction as the mouse.
                if (BriveVik.Drawing.Drawing2D.MatrixExtensions.IsYMirrored(outerMatrix))
                    startRectAngle = -startRectAngle;
                lastRectAngle = startRectAngle;
                }
            isMouseDown = true;
        }

        /// <summary>
        /// The preview rectangle as it would be committed; it equals CurrentBounds until a move
        /// changes it.
        /// </summary>
        public Rectangle NewBounds  => lastRevRect;

        public static bool IsClick(Point ptScreen1, Point ptScreen2)
        {
            // Both axes must move strictly less than the system drag size; with a 4×4 drag size a
            // move of (3,3) is a click, while (4,0) is not.
            return
                Math.Abs(ptScreen1.X - ptScreen2.X) < HighDPIExtensionMethods.DragSize.Width &&
                Math.Abs(ptScreen1.Y - ptScreen2.Y) < HighDPIExtensionMethods.DragSize.Height;
        }

        /// <summary>Definiert und speichert den aktuellen Markenmodus</summary>
        /// <param name="e">Mausereignisse während der Aktion</param>
        public void HandleMouseUp(MouseEventArgsF e)
        {
            // The finally block resets the drag state even when a read-only host causes an early
            // return.
            try
            {
                EnsureInitialized();

                // Releases any cursor clip set by HandleMouseDown before anything else can return.
                Cursor.Clip = System.Drawing.Rectangle.Empty;

                if (this.WindowlessComponent != null)
                {
                    if(this.WindowlessComponent.Control is WindowlessHostControl w)
                    {
                        if (w.ReadOnly)
                        {
                            return;
                        }
                    }
                }

                //Ist die Maus überhaupt bewegt worden, oder wurde nur auf dieses Ding
                //reagiert wurde (IsClick fördert also nur die Selektion bei componenten, die bereits
                //zu einem Container gehören.
                bool isClick = IsClick(e.Point.Ceiling(), startPoint);

                // Only an exact Control modifier state skips this branch, so Ctrl combined with
                // another modifier still calls wc.Select(false) when the click started inside
                // IconRect.
                if (wc != null && isClick)
                {
                    //Wenn nicht control gedrückt wird, wird normal die selektion aufgehoben wie gehabt
                    if(Control.ModifierKeys != Keys.Control)
                    {
                        if (IconRect.Contains(startPoint))
                            wc.Select(false);
                    }
                }

                //Komponente bewegen und neuzeichnen
                if (wc.Parent != null && wc.IsMoveable() && !wc.Parent.LockChilds)
                {
                    // The clamped end point is used only for rotation; resizing commits the
                    // preview rectangle that HandleMouseMove already computed.
                    Point end = CheckMousePos(e.Point.Ceiling());
                    if (!isClick)
                    {
                        // A non-click commits the drag, and raster snapping applies unless Alt is
                        // held.
                        if (CurrentMode == SizeMode.Rotate)
                            RotateComponentRect(startPoint, end);
                        else SetComponentRect(lastRevRect, ((Control.ModifierKeys & Keys.Alt) == 0));
                    }
                }
            }
            finally
            {
                isMouseDown = false;
                startRectAngle = 0;
                lastRectAngle = 0;
            }
        }

        /// <summary>
        /// Verarbeitet den KeyDown-Event
        /// </summary>
        /// <param name="e">Events</param>
        public void HandleKeyDown(KeyEventArgsF e)
        {
            //Einmal initialisieren
            EnsureInitialized();

            // A factor of 1 together with zero offsets means the key is not a positioning key.
            float offX = 0, offY = 0, factor = 1;


            if (this.WindowlessComponent != null)
            {
                if (this.WindowlessComponent.Control is WindowlessHostControl w)
                {
                    if (w.ReadOnly)
                    {
                        return;
                    }
                }
            }

            if (!WindowlessComponent.IsMoveable())
                return;

            if (this.WindowlessComponent.Parent != null && this.WindowlessComponent.Parent.LockChilds)
                return;

            // Arrow keys move by one unit in root-location coordinates; Execute and Insert scale
            // by 1.2 or its inverse, and only one key takes effect per event.
            switch (e.KeyEventArgs.KeyCode)
            {
                case Keys.Left: offX = -1; break;
                case Keys.Right: offX = 1; break;
                case Keys.Up: offY = -1; break;
                case Keys.Down: offY = 1; break;
                case Keys.Execute: factor = 1.2f; break; //Kombi: Shift+Pfeil R
                case Keys.Insert: factor = 1 / 1.2f; break; //Kombi: Shift+Pfeil L
            }

            // Unrecognized keys are left unhandled so other handlers can process them.
            if ((offX == 0) && (offY == 0) && (factor == 1))
            {
                e.Handled = false;
                return;
            }

            e.Handled = true;
            // The root location is cloned before translating, and scaling applies only to sizable
            // components.
            ParallelogramF pf = (ParallelogramF)this.WindowlessComponent.RootLocation.Clone();
            pf = pf.Translate(offX, offY);
            if (WindowlessComponent.IsSizable() && factor != 1)
                pf = pf.Scale(factor);
            // WORKAROUND. Positionsänderung durch weitere Ereignisabhängige Zeichenvorgänge schnell genug abbrechen. Wenn das Framework overhauled ist, muss das hier auch geändert werden.
            // Mit dem Refactoring bei MMMs und der Prio dieser Tastendruckpositionierung kann das warten
            var c = (WindowlessHostControl) this.WindowlessComponent.Control;
            // Delayed drawing is switched off only around the assignment so the move repaints at
            // once, and the previous setting is then restored.
            var drawDelayed = c.DrawDelayed;
            c.DrawDelayed = false;
            this.WindowlessComponent.RootLocation = pf;
            c.DrawDelayed = drawDelayed;
       }


        /// <summary>
        /// Verarbeitet das Shift-Event
        /// </summary>
        /// <param name="e">Events</param>
        public void HandleShiftStateChanged(KeyEventArgsF e)
        {
            //Shift erzwingt die Proportion
            if (this.WindowlessComponent != null)
            {
                if (this.WindowlessComponent.Control is WindowlessHostControl w)
                {
                    if (w.ReadOnly)
                    {
                        return;
                    }
                }
            }
            // Only stretchable components react to Shift, because Shift turns them proportional;
            // the handle area is invalidated so the frame repaints.
            if (this.WindowlessComponent.SizeMode != BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.SizableStretchable)
                return;
            e.Handled = true;
            //Komponente neuzeichnen
            if (wc.Control is IInteractiveWindowlessHost)
                (wc.Control as IInteractiveWindowlessHost).Invalidate(IconRect);
        }

        /// <summary>Cancelt den Bewegungsvorgang (restauriert evtl. Cursor.Clip)</summary>
        public void CancelMove()
        {
            // Same cleanup as the end of HandleMouseUp, without committing anything.
            Cursor.Clip = System.Drawing.Rectangle.Empty;
            isMouseDown = false;
        }

        /// <summary>Begrenzt die Mausposition innerhalb einer Richtung des Steuerelementes</summary>
        /// <param name="pt">Punkt im Steuerelement</param>
        private Point CheckMousePos(Point pt)
        {
            // Clamps to the host control's size from 0 to Width and 0 to Height; with a 300×250
            // host, (-5,400) becomes (0,250).
            if (wc.Control == null) return pt;
            if (pt.X < 0) pt.X = 0;
            if (pt.X > wc.Control.Bounds.Width) pt.X = wc.Control.Bounds.Width;
            if (pt.Y < 0) pt.Y = 0;
            if (pt.Y > wc.Control.Bounds.Height) pt.Y = wc.Control.Bounds.Height;
            return pt;
        }
        
        ////Pen Zeichnen des Abschlußrahmens
        Pen pen = new Pen(Brushes.Black);

        /// <summary>
        /// Raised by OnInitiateDragDrop when a Move drag leaves the container or the host control.
        /// </summary>
        public event MouseEventHandlerF InitiateDragDrop;
        void OnInitiateDragDrop(MouseEventArgsF e)
        {
            EnsureInitialized();

            // Runs only during a mouse-down drag of a component whose container itself has a
            // parent, on an editable host.
            if (m_CurrentContainer.Parent == null)
                return;

            if (!isMouseDown)
                return;

            if (this.WindowlessComponent != null)
            {
                if (this.WindowlessComponent.Control is WindowlessHostControl w)
                {
                    if (w.ReadOnly)
                    {
                        return;
                    }
                }
            }

            bool dragAllowed = true;
            // The pointer is mapped back through the container's inverse outer transform before it
            // is tested against the container's scaled location; leaving either that area or the
            // host control's bounds starts drag-and-drop, provided every selected object can be
            // dragged.
            if (
                !m_CurrentContainer.ScaledLocation.Contains(m_CurrentContainer.OuterInverseCompositeTransform.TransformPoint(e.Point)) ||
                !WindowlessComponent.Control.Bounds.Contains(new Point(e.MouseEventArgs.X, e.MouseEventArgs.Y)))
            {
                foreach (WindowlessComponent c in WindowlessComponent.Control.SelectedObjects)
                {
                    if (!c.CanDrag)
                        dragAllowed = false;
                }
                if (dragAllowed)
                {
                    if (InitiateDragDrop != null)
                        InitiateDragDrop(this, e);
                }
            }
        }

        public void HandleMouseMove(MouseEventArgsF e)
        {
            EnsureInitialized();

            // No preview is produced for top-level, locked or non-movable components.
            if (wc.Parent == null)
                return;

            if (wc.Parent.LockChilds)
                return;
            if (!wc.IsMoveable())
                return;

            Point p = e.Point.Ceiling();

            //Punkt im Colontrol beschränken
            p = CheckMousePos(p);

            //Hier den Modus speichern
            BriveVik.Common.Interfaces.ControlBehaviour.SizeMode mode = wc.SizeMode;
            // Shift is re-read on every move, so pressing or releasing it mid-drag switches
            // between free and proportional corner resizing.
            if (Control.ModifierKeys == Keys.Shift && mode == BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.SizableStretchable) //Modus bei Halten einer Taste ändern
                mode = BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.SizableProportional;

            // Every move starts again from CurrentBounds and the total offset from startPoint, so
            // the preview is recomputed rather than accumulated.
            Rectangle rectTemp = CurrentBounds;
            Rectangle rectTempReal = rectTemp;

            //Absolute und relative Positionen berechnen
            Point entfernung = new Point(p.X - startPoint.X, p.Y - startPoint.Y);
            Point eck;

            //Im Kontrolle bewegen
            if (CurrentMode == SizeMode.Move)
            {
                rectTempReal.X += entfernung.X;
                rectTempReal.Y += entfernung.Y;
                OnInitiateDragDrop(e);
            }

            //Größe ändern an den `Ecken'
            if (CurrentMode == SizeMode.LeftTop)
            {
                // Example for a proportional 200×80 rectangle dragged by (-10,-5) at the top-left
                // corner: GetRelPos returns (-10,-4), giving X−10, Y−4, width 210 and height 84.
                eck = GetRelPos(mode, rectTemp.Size, entfernung, false);
                rectTempReal.X += eck.X;
                rectTempReal.Y += eck.Y;
                rectTempReal.Width -= eck.X;
                rectTempReal.Height -= eck.Y;
            }
            if (CurrentMode == SizeMode.LeftBottom)
            {
                // Left-bottom and right-top use the switched form of GetRelPos; a left-bottom drag
                // of -10 on 200×80 gives eck (-10,4), so X−10, width 210 and height 84.
                eck = GetRelPos(mode, rectTemp.Size, entfernung, true);
                rectTempReal.X += eck.X;
                rectTempReal.Width -= eck.X;
                rectTempReal.Height += eck.Y;
            }
            if (CurrentMode == SizeMode.RightTop)
            {
                eck = GetRelPos(mode, rectTemp.Size, entfernung, true);
                rectTempReal.Y += eck.Y;
                rectTempReal.Height -= eck.Y;
                rectTempReal.Width += eck.X;
            }
            if (CurrentMode == SizeMode.RightBottom)
            {
                eck = GetRelPos(mode, rectTemp.Size, entfernung, false);
                rectTempReal.Height += eck.Y;
                rectTempReal.Width += eck.X;
            }
            // Edge handles use the raw offset on one axis only, whatever the sizing mode.
            if (CurrentMode == SizeMode.LeftMiddle)
            {
                rectTempReal.X += entfernung.X;
                rectTempReal.Width -= entfernung.X;
            }
            if (CurrentMode == SizeMode.RightMiddle)
            {
                rectTempReal.Width += entfernung.X;
            }
            if (CurrentMode == SizeMode.MiddleTop)
            {
                rectTempReal.Y += entfernung.Y;
                rectTempReal.Height -= entfernung.Y;
            }
            if (CurrentMode == SizeMode.MiddleBottom)
            {
                rectTempReal.Height += entfernung.Y;
            }

            //Drehung ändern
            if (CurrentMode == SizeMode.Rotate)
            {
                // The preview angle is the start angle plus the angle swept around the bounds'
                // centre since mouse-down.
                lastRectAngle = startRectAngle + (float)GetRotationAngle(startPoint, p);
            }

            //Verändert sich die Größe des Objektes?
            m_bResized |= (rectTempReal.Width != CurrentBounds.Width || rectTempReal.Height != CurrentBounds.Height);

            //Das Rechteck für die Grafik wird mit dem Rastern übernommen
            if (rectTempReal.Width > 3 && rectTempReal.Height > 3 && CurrentMode != SizeMode.Rotate)
                lastRevRect = rectTempReal;
        }

        /// <summary>Gibt eine Entfernung passend zum Modus zurück.
        /// Wenn ein Seitenverhältnis eingehalten werden soll, wird der passende Teil genommen:
        /// z.B. Ursprungsseitenverhältnis: Breite 3 Höhe 5; erhöhte Breite 6; erhöhte Höhe 9. Die Breite wird zuerst berechnet.</summary>
        /// <param name="m">Aktueller Phasenmodus</param>
        /// <param name="sz">Ursprungsgrößen des Rechteckes</param>
        /// <param name="pEntf">gesuchte Punktposition</param>
        public Point GetRelPos(BriveVik.Common.Interfaces.ControlBehaviour.SizeMode m, Size sz, Point pEntf, bool Switch)
        {
            // Stretchable mode returns the raw offset unchanged.
            Point eck1 = new Point(pEntf.X, pEntf.Y);

            if (m == BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.SizableStretchable)
                return eck1;


            // The new width comes from the horizontal offset, added for non-switched corners or
            // subtracted for switched ones; the vertical offset is overwritten below, so height
            // follows width alone.
            if (Switch)
            {
                eck1.X = sz.Width - pEntf.X;
                eck1.Y = sz.Height - pEntf.Y;
            }
            else
            {
                eck1.X = sz.Width + pEntf.X;
                eck1.Y = sz.Height + pEntf.Y;
            }

            double ratio = 0.0;
            // A zero width makes the ratio infinite or NaN, so it falls back to 1.
            ratio = (double)sz.Height / (double)sz.Width;

            if (!MathEx.IsFinite(ratio)) ratio = 1;
            //Höhe aus der Breite berechnen.
            eck1.Y = (int)((double)eck1.X * ratio);

            //Die echte x-Entfernung ergibt sich aus der berechneten Länge abzgl. Breite.
            eck1.X = eck1.X - sz.Width;
            eck1.Y = eck1.Y - sz.Height;

            // Switched corners get X negated so that callers can add or subtract it like a plain
            // offset; Y keeps its sign.
            if (Switch)
                eck1.X *= -1;


            return eck1;
        }

        /// <summary>Erhält eine Rectangle ohne relative Verschiebung, setzt sie um und teilt die Komponente auf
        /// die neuen Werte um.</summary>
        /// <param name="rect">Neues Rectangle ohne relative Verschiebungen</param>
        /// <param name="bApplyRaster">Soll die Komponente Rasterkonform sein?</param>
        public void SetComponentRect(Rectangle rect, bool bApplyRaster)
        {
            EnsureInitialized();

            // The marker rectangle is converted back to root-location space before the size check.
            RectangleF frtRootLocationBounds=BoundsToRootLocation(rect);

            //Die zu kleine Komponente ist nicht wollenswert
            if (rect.Height < 10 || rect.Width < 10)
            {
                Win32.MessageBeep(Win32.MessageBeepStyle.Hand);
                return;
            }

            //Vergleicht die Rectangles und bereitet den frtRootLocationBounds-Parameter für Translate auf
            Rectangle startBounds = CurrentBounds;
            RectangleF componentBoundsNotScaled = wc.ScaledLocation.Bounds;  
            // Sides whose marker coordinates did not change keep the component's exact float
            // coordinates instead of the int-truncated marker values, so a one-sided resize does
            // not shift the opposite edge.
            RectangleF componentRootLocationBounds = frtRootLocationBounds.TransformRect(wc.OuterInverseCompositeTransform);
            if (startBounds.Left == rect.Left)
                componentRootLocationBounds.X = componentBoundsNotScaled.Left; 
            if (startBounds.Right == rect.Right)
                componentRootLocationBounds.Width = componentBoundsNotScaled.Right - componentRootLocationBounds.Left; 
            if (startBounds.Width == rect.Width)
                componentRootLocationBounds.Width = componentBoundsNotScaled.Width;
            // Under a Y-mirrored transform, marker top and bottom correspond to bottom and top in
            // component space, so the anchoring is swapped.
            if (BriveVik.Drawing.Drawing2D.MatrixExtensions.IsYMirrored(wc.OuterInverseCompositeTransform))
            {
                if (startBounds.Top == rect.Top)
                    componentRootLocationBounds.Height = componentBoundsNotScaled.Bottom - componentRootLocationBounds.Top; 
                if (startBounds.Bottom == rect.Bottom)
                    componentRootLocationBounds.Y = componentBoundsNotScaled.Top; 
            }
            else
            {
                if (startBounds.Top == rect.Top)
                    componentRootLocationBounds.Y = componentBoundsNotScaled.Top;
                if (startBounds.Bottom == rect.Bottom)
                    componentRootLocationBounds.Height = componentBoundsNotScaled.Bottom - componentRootLocationBounds.Top; 
            }
            if (startBounds.Height == rect.Height)
                componentRootLocationBounds.Height = componentBoundsNotScaled.Height;

            //Durchführung des Translatevorgangs
            ParallelogramF comptemp = wc.ScaledLocation.StretchIntoRect(componentRootLocationBounds);
            // An invalid stretch result leaves the component untouched.
            if (!comptemp.IsValid())
                return;
            if (wc.SizeMode == BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.SizableProportional)
            {
                // Proportional components are fitted isotropically into the target and kept at its
                // origin, then moved so the right or bottom edge stays fixed when the user dragged
                // the opposite side.
                PointF orig = comptemp.Origin; 
                comptemp = wc.Location.IsotropicFit(comptemp);
                comptemp.Origin = orig;

                if (startBounds.Right == rect.Right)
                    comptemp.Origin = new PointF(componentRootLocationBounds.Right - comptemp.Width, comptemp.Origin.Y);

                if (BriveVik.Drawing.Drawing2D.MatrixExtensions.IsYMirrored(wc.OuterInverseCompositeTransform) && startBounds.Top == rect.Top)
                    comptemp.Origin = new PointF(comptemp.Origin.X, componentRootLocationBounds.Bottom - comptemp.Height);
                else if (!BriveVik.Drawing.Drawing2D.MatrixExtensions.IsYMirrored(wc.OuterInverseCompositeTransform) && startBounds.Bottom == rect.Bottom)
                    comptemp.Origin = new PointF(comptemp.Origin.X, componentRootLocationBounds.Bottom - comptemp.Height);
            }

            WindowlessContainer c = wc.Parent;

            if (bApplyRaster)
                comptemp = c.RasterLocation(comptemp);

            bool bRefreshScaled = wc.GetSignatureScaleAdaption() != 1.0f;

            //Workaround, um die Komponente an die neue Position zu verschieben
            wc.ScaledLocation = comptemp;

            ParallelogramF newComp = wc.GetCorrectedScaledLocation(comptemp);
            if (!comptemp.Equals(newComp))
            {
                comptemp = newComp;
                if (startBounds.Left == rect.Left)
                    comptemp.Origin = new PointF(componentRootLocationBounds.Left, comptemp.Origin.Y);
                else if (startBounds.Right == rect.Right)
                    comptemp.Origin = new PointF(componentRootLocationBounds.Right - comptemp.Width, comptemp.Origin.Y);
                if (!BriveVik.Drawing.Drawing2D.MatrixExtensions.IsYMirrored(wc.OuterInverseCompositeTransform))
                {
                    if (startBounds.Top == rect.Top)
                        comptemp.Origin = new PointF(comptemp.Origin.X, componentRootLocationBounds.Top);
                    if (startBounds.Bottom == rect.Bottom)
                        comptemp.Origin = new PointF(comptemp.Origin.X, componentRootLocationBounds.Bottom - comptemp.Height);
                }

                // Errors from the second assignment are swallowed, and the first assignment stays
                // in effect.
                try
                {
                    wc.ScaledLocation = comptemp;
                }
                catch
                {
                }
                Telemetry.LogAction("SizeSelectionHandler: SetComponentRect");
            }

            //Markierung löschen
            CurrentBounds = Rectangle.Empty;
            ControlRect = CurrentBounds;

            //Iconrect
            Rectangle oldLocation = IconRect;
            this.WindowlessComponent = wc;

            oldLocation = Rectangle.Union(oldLocation, IconRect);

            // The handle area from before the change is invalidated so the old frame is erased.
            if (wc.Control is IInteractiveWindowlessHost)
                (wc.Control as IInteractiveWindowlessHost).Invalidate(oldLocation);
        }

        /// <summary>Ermittelt die Rotation in Grad durch einen Start- und einen Endpunkt</summary>
        /// <param name="start">Startpunkt</param>
        /// <param name="ende">Endpunkt</param>
        /// <returns>Winkel in Grad</returns>
        public double GetRotationAngle(PointF start, PointF ende)
        {
            // Angles are measured around the centre of CurrentBounds; with centre (100,100), start
            // (200,100) and end (100,200) the result is 90. The difference is not normalized and
            // can lie anywhere between −360 and 360.
            PointF mid = CurrentBounds.GetCenter();
            double StartA = Math.Atan2(start.Y - mid.Y, start.X - mid.X);
            double EndeA = Math.Atan2(ende.Y - mid.Y, ende.X - mid.X);
            double Angle = EndeA - StartA;
            Angle *= 180.0 / Math.PI;
            return Angle;
        }

        /// <summary>Rotiert die Komponente auf der Stelle</summary>
        /// <param name="start">Startpunkt</param>
        /// <param name="ende">Endpunkt</param>
        public void RotateComponentRect(PointF start, PointF ende) //In °
        {
            // Rotates by the swept delta only, not to an absolute angle, and does nothing for
            // components that cannot rotate.
            IRotateable iR = wc as IRotateable;
            if (iR == null || !iR.SupportsRotation)
                return;
            double angle = GetRotationAngle(start, ende);
            if (BriveVik.Drawing.Drawing2D.MatrixExtensions.IsYMirrored(wc.OuterCompositeTransform))
                angle *= -1;

            // CurrentBounds is read before and after the rotation, and their union is invalidated
            // so both the old and the new frame areas repaint.
            Rectangle oldLocation = CurrentBounds;

            iR.Rotate((float)angle);

            oldLocation = Rectangle.Union(CurrentBounds, oldLocation);

            if (wc.Control is IInteractiveWindowlessHost)
                (wc.Control as IInteractiveWindowlessHost).Invalidate(oldLocation);
        }

        /// <summary>Liefert das Verhalten des Client-Bereichs der Komponente</summary>
        /// <param name="wc">Komponente</param>
        /// <returns>SizeModeProperties</returns>
        private SizeModeProperties GetSizeModeProperties(WindowlessComponent wc)
        {
            // A null component is treated as normal, and implementers of ISizeModeProperties
            // decide for themselves.
            if (wc == null) return SizeModeProperties.ClientAreaNormal;

            // Andere verarbeiten den Kontrollkram selbst
            if (wc is ISizeModeProperties) return (wc as ISizeModeProperties).GetSizeModeProperties();

            //Besonderheit bei Gruppen
            WindowlessContainer wic = wc as WindowlessContainer;
            // Containers that support child selection keep their inner area normal; any other
            // component can be moved from anywhere inside its frame.
            if (wic != null && wic.SelectChildsSupported) return SizeModeProperties.ClientAreaNormal;
            return SizeModeProperties.ClientAreaMoveable;
        }

        /// <summary>
        /// Order of precedence: a locked parent or hidden selection gives none, then handles in
        /// array order, then the frame area.
        /// </summary>
        public SizeMode HitTest(Point point)
        {
            //Wenn der Container den Inhalt sperrt, braucht nicht abgefragt werden
            if (wc.Parent.LockChilds) return SizeMode.none;
            if (wc.HideSelection) return SizeMode.none;
            EnsureInitialized();

            //Alle icons prüfen
            SizeMode s;
            foreach (IconInfo c in icons)
            {
                s = c.HitTest(point);
                if (s != SizeMode.none) return s;
            }

            //Wenn wir im Client prüfen, erst prüfen, ob unten rechts ein Markierungskästchen liegt
            if (IconRect.Contains(point))
            {
                // The inner area is shrunk by 10 px on each side only when both sides exceed 10;
                // for example, 200×80 becomes 180×60, and the 10 px band outside it still reports
                // Move.
                Rectangle clientR = ControlRect;
                if (clientR.Width > 10 && clientR.Height > 10)
                    clientR.Inflate(-10, -10);

                //Komponenten prüfen
                SizeModeProperties smp = GetSizeModeProperties(wc);
                // Inside the inner area a normal client area reports none; the border band or a
                // movable client area gives Move, provided the component is movable.
                if (smp == SizeModeProperties.ClientAreaMoveable || !clientR.Contains(point))
                {
                    if (!wc.IsMoveable()) return SizeMode.none;
                    return SizeMode.Move;
                }
            }

            return SizeMode.none;
        }
        /// <summary>
        /// Empty means CurrentBounds is computed from the component; SetComponentRect resets it to
        /// Empty.
        /// </summary>
        private Rectangle m_CurrentBounds = Rectangle.Empty;
    }
}
