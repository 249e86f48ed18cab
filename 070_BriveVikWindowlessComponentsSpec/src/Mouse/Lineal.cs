/*
 * Draws a ruler along the top and left edges of a paper-based host control, and lets the user
 * switch it on or off by clicking the bar's inner edge. The host's CustomSelectionPaint event
 * drives Paint. Paint fills the bars, highlights the extent of the selected component (or of the
 * paper), and labels marks counted from the paper's origin. The mouse position and
 * SelectionRectangle appear as short lines in one graphics path. The base mode gets that path
 * through GetCurrentAuxiliaries; UpdateAuxiliaries rebuilds it, with UpdateView called before and
 * after each rebuild. The bar sizes are fields that the constructor scales for DPI and that Paint
 * may enlarge to fit the label font.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Collections;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using Point = BriveVik.Drawing.Point;
using Rectangle = BriveVik.Drawing.Rectangle;
using SizeF = BriveVik.Drawing.SizeF;
using Pen = BriveVik.Drawing.Pen;
using Font = BriveVik.Drawing.Font;
using Brush = BriveVik.Drawing.Brush;
using FontStyle = BriveVik.Drawing.FontStyle;
using IGraphics = BriveVik.Drawing.IGraphics;
using SolidBrush = BriveVik.Drawing.SolidBrush;
using StringFormat = BriveVik.Drawing.StringFormat;
using StringFormatFlags = BriveVik.Drawing.StringFormatFlags;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Common.Logging;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing.Drawing2D;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    /// <summary>
    /// Bar geometry and the auxiliaries path are instance state that Paint, the mouse handlers and
    /// SelectionRectangle all read and rebuild.
    /// </summary>
    public class Lineal : BaseMouseMode
    {
        /// <summary>
        /// Starts false, so the constructor's Enabled = true passes the setter's change test.
        /// </summary>
        private bool m_Enabled;
        private Rectangle m_SelectionRectangle;
        /// <summary>
        /// Set when a press lands on a bar while enabled, and cleared on every mouse-up. Move and
        /// up events are consumed only while it is set, or (for moves) while no button is down.
        /// </summary>
        protected bool m_MouseCaptured = false;
        /// <summary>
        /// Path returned by GetCurrentAuxiliaries. It is owned here, and it is disposed and
        /// replaced on each UpdateAuxiliaries and in Dispose.
        /// </summary>
        private IGraphicsPath _gpCurrentMouse = null;

        /// <summary>
        /// One pen shared by every instance, handed out by GetAuxiliariesPen for drawing the
        /// auxiliaries path.
        /// </summary>
        private static Pen _penAuxiliaries = null;
        static Lineal()
        {
            _penAuxiliaries = new Pen(
              Color.FromArgb(204, Color.Black), // 80% opaque black
              1.0f);
        }


        public Lineal(PaperBasedContainerCtrl host) : base(host)
        {
			// Ruler painting rides on the host's custom selection paint; Dispose removes this
			// handler again.
			Host.CustomSelectionPaint += new PaintEventHandlerF(m_HostControl_MyPaint);
			// Runs the setter's change path: it invalidates the selection and starts the
			// auxiliaries display.
			Enabled = true;
            // Scales the pixel defaults by the vertical auto-scale factor. The int cast truncates,
            // so 10 at a factor of 1.25 gives 12.
            System.Drawing.SizeF factor = System.Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
            barWidth = (int)(barWidth * factor.Height);
            barInnerWidth = (int)(barInnerWidth * factor.Height);
            barInnerTop = (int)(barInnerTop * factor.Height);
            lineStart = (int)(lineStart * factor.Height);
        }

        /// <summary>
        /// Forwards the host's paint event to Paint.
        /// </summary>
        private void m_HostControl_MyPaint(object sender, PaintEventArgsF e)
        {
            this.Paint(e);
        }

        /// <summary>
        /// The host's paper. Paint uses it as the fallback target and as the source of the ruler's
        /// origin and scale.
        /// </summary>
        private Predefined.Paper Zeichenflaeche
        {
            get
            {
                return (Host as PaperBasedContainerCtrl).Zeichenflaeche;
            }
        }

        public event EventHandler EnabledChanged;

        /// <summary>
        /// Only a real change raises EnabledChanged, invalidates the host's selection, and starts
        /// or stops the auxiliaries display. Assigning the current value does nothing.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    if (EnabledChanged != null)
                    {
                        EnabledChanged(this, EventArgs.Empty);
                    }
                    if (Host != null)
                    {
                        Host.InvalidateSelection();
                    }
                    if (Enabled)
                    {
                        StartDisplayAuxiliaries();
                    }
                    else
                    {
                        StopDisplayAuxiliaries();
                    }
                }
            }
        }

        private bool m_CanEnableByMouse = true;
        /// <summary>
        /// Decides whether a left click on the bar's inner edge toggles Enabled and whether
        /// splitter cursors appear there.
        /// </summary>
        public bool CanEnableByMouse
        {
            get
            {
                return m_CanEnableByMouse;
            }
            set
            {
                m_CanEnableByMouse = value;
            }
        }
        /// <summary>
        /// The value is always stored; UpdateSelectionRectangle then redraws the marks unless the
        /// ruler is disabled, hostless or hidden.
        /// </summary>
        public Rectangle SelectionRectangle
        {
            get
            {
                return m_SelectionRectangle;
            }
            set
            {
                m_SelectionRectangle = value;
                UpdateSelectionRectangle();
            }
        }
        /// <summary>
        /// Selection rectangle the current auxiliaries path was built from. It is compared with
        /// SelectionRectangle to skip rebuilds that would change nothing.
        /// </summary>
        Rectangle m_LastSelectionRectangle;

        /// <summary>
        /// Each call redraws the whole ruler from scratch, then rebuilds the auxiliaries with
        /// selection marks only.
        /// </summary>
        protected void Paint(PaintEventArgsF e)
        {

            if (Host == null)
            {
                return;
            }
            if (!Enabled)
            {
                return;
            }
            // Clearing the point leaves the mouse line out of the rebuilt path and makes the next
            // OnMouseMove always see a change.
            LastMousePoint = Point.Empty;
            m_LastSelectionRectangle = Rectangle.Empty;

            System.Drawing.SizeF factor = System.Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor(Host.IsHandleCreated ? Host.Handle : IntPtr.Zero);
            // A 7 pixel label font, scaled by the DPI factor of the host's handle when one exists.
            var markFontSize = 7.0f.Scale(factor);
            Font markFont = new Font(System.Windows.Forms.Control.DefaultFont.FontFamily.Name, markFontSize, FontStyle.Regular, GraphicsUnit.Pixel);

            // Grows the bar to fit the font and derives the inner sizes from it. For example, a
            // font height of 20 gives bar 20, inner width 10, inner top 5 and line start 8. The
            // fields keep these values, so the bar never shrinks back.
            if (barWidth < markFont.Height)
            {
                barWidth = markFont.Height;
                barInnerWidth = barWidth / 2;
                barInnerTop = barWidth / 4;
                lineStart = barWidth / 2 - 2;
            }
            // inner is the bar thickness, innerTop and innerMarks are the track's offset and size
            // inside the bar, and lineEnd is where labels and half-step lines begin.
            int inner = barWidth;
            int innerMarks = barInnerWidth;
            int innerTop = barInnerTop;
            int lineEnd = lineStart;
            var backColor = Host.BackColor.FromGDI();
            var foreColor = Host.ForeColor.FromGDI();

            // Shades derived from the host's back color; the selected span uses the darkest one.
            SolidBrush innerBarBrush = new SolidBrush(backColor.Dark(1));
            SolidBrush innerLineBrush = new SolidBrush(backColor.Dark(5));
            SolidBrush innerRulerBrush = new SolidBrush(backColor.Dark(5));
            SolidBrush innerRulerSelectedBrush = new SolidBrush(backColor.Dark(25));
            Pen pen3 = new Pen(innerLineBrush, 0);

            SolidBrush brush = new SolidBrush(foreColor);
            Pen pen = new Pen(brush, 0);
            IGraphics g = e.Graphics;
            // State is saved so the clip exclusion below is undone in finally.
            var OldState = g.Save();
            try
            {

                // Top bar across the full width, left bar down the full height, and the small
                // square in the corner where they meet.
                Rectangle innerBar = new Rectangle(0, 0, Host.Width, inner);
                Rectangle innerBar2 = new Rectangle(0, 0, inner, Host.Height);
                Rectangle innerRect = new Rectangle(innerTop, innerTop, innerMarks, innerMarks);
                g.FillRectangle(innerBarBrush, innerBar);
                g.FillRectangle(innerBarBrush, innerBar2);
                g.FillRectangle(innerRulerBrush, innerRect);

                // Uses the selected component, or the paper when nothing or the root is selected.
                // With no paper either, painting stops after the bars.
                WindowlessComponent component = Host.SelectionTarget;
                if ((component == null) || (component is WindowlessRoot))
                {
                    component = Zeichenflaeche;
                }
                if (component == null)
                {
                        return;
                }
                RectangleF surface = component.Location.Bounds;
                Matrix mimg = component.OuterCompositeTransform;

                // Target bounds in host pixels after its composite transform, cut to the ruler
                // area so the highlight stays inside the tracks.
                RectangleF SelectedArea = component.Location.Transform(mimg).Bounds;
                RectangleF ClippingRectangle = new RectangleF(inner, inner, Host.Width - 20, Host.Height - 20);
                // The paper's bounds in host pixels; its left and top edges are the zero points of
                // the two rulers.
                RectangleF ClientArea = Zeichenflaeche.Location.Transform(Zeichenflaeche.OuterCompositeTransform).Bounds;
                SelectedArea.Intersect(ClippingRectangle);
                // The tracks span the clip rectangle, which starts after the bar and is 20 pixels
                // smaller than the host in each direction.
                g.FillRectangle(innerRulerBrush, ClippingRectangle.Left, innerTop, ClippingRectangle.Width, innerMarks);
                g.FillRectangle(innerRulerBrush, innerTop, ClippingRectangle.Top, innerMarks, ClippingRectangle.Height);

                g.FillRectangle(innerRulerSelectedBrush, SelectedArea.Left, innerTop, SelectedArea.Width, innerMarks);
                g.FillRectangle(innerRulerSelectedBrush, innerTop, SelectedArea.Top, innerMarks, SelectedArea.Height);

                // Outlines sit one pixel outside each filled track, so the fill stays inside them.
                g.DrawRectangle(pen3, ClippingRectangle.Left - 1, innerTop - 1, ClippingRectangle.Width + 1, innerMarks + 1);
                g.DrawRectangle(pen3, innerTop - 1, ClippingRectangle.Top - 1, innerMarks + 1, ClippingRectangle.Height + 1);
                g.DrawRectangle(pen3, SelectedArea.Left - 1, innerTop - 1, SelectedArea.Width + 1, innerMarks + 1);
                g.DrawRectangle(pen3, innerTop - 1, SelectedArea.Top - 1, innerMarks + 1, SelectedArea.Height + 1);
                // Keeps the marks below from drawing over the corner square.
                g.ExcludeClip(new Rectangle(0, 0, inner, inner));

                // The host's client area in paper coordinates, used only to derive the scale.
                RectangleF rw = new RectangleF(0, 0, Host.Width, Host.Height).TransformRect(Zeichenflaeche.OuterInverseCompositeTransform);
                BriveVik.Common.TypeConverter.AppDisplaySizeSettings Settings = BriveVik.Common.TypeConverter.AppDisplaySizeSettings.GetCurrent(null);
                // dx1mm is one millimetre expressed in the layout unit from the display settings.
                MetricUnit unit = Settings.LayoutUnit.ToMetricUnit();
                var dx1mm = 1.0.ChangeUnit(MetricUnit.mm, unit);
                // Host pixels per paper unit; for example, 800 pixels showing 400 units gives 2.
                double markWidth = 1 / (rw.Width / Host.Width);
                double curPosition = 0;
                double markCountStart = ClientArea.Left;
                // Paper units covered by 40 pixels, e.g. 40 / 2 = 20. Values above 1 are rounded
                // up to an even whole number, so 13.3 becomes 14. Smaller values snap to 1, 0.5,
                // 0.2, 0.1, 0.05 or 0.02, with one or two label decimals. A value exactly on one
                // of these thresholds matches no branch and keeps its computed value.
                double markCount = 1 / (markWidth / 40);
                string markFormat = "";
                if (markCount > 1)
                {
                    markCount = Math.Ceiling(markCount);
                    if (markCount % 2 != 0)
                    {
                        markCount += (markCount % 2);
                    }
                }
                else if ((markCount < 1) && (markCount > 0.5))
                {
                    markCount = 1;
                    markFormat = "F01"; ;
                }
                else if ((markCount < 0.5) && (markCount > 0.2))
                {
                    markCount = 0.5;
                    markFormat = "F01"; ;
                }
                else if ((markCount < 0.2) && (markCount > 0.1))
                {
                    markCount = 0.2;
                    markFormat = "F01"; ;
                }
                else if ((markCount < 0.1) && (markCount > 0.05))
                {
                    markCount = 0.1;
                    markFormat = "F01"; ;
                }
                else if ((markCount < 0.05) && (markCount > 0.02))
                {
                    markCount = 0.05;
                    markFormat = "F02"; ;
                }
                else if (markCount < 0.02)
                {
                    markCount = 0.02;
                    markFormat = "F02"; ;
                }
                // Pixel distance between labelled marks. With a millimetre layout unit dx1mm is 1,
                // so a scale of 2 and a step of 20 give 40 pixels.
                double hStepSizeD = markWidth * markCount / dx1mm;

                // First pass runs rightwards from the paper's left edge, labelling 0, one step,
                // two steps and so on.
                double d = markCountStart;
                while (d < Host.Width)
                {
                    if (curPosition >= 0)
                    {
                        // Whole steps print with default formatting; fractional steps use the
                        // chosen decimal format.
                        string markValue = (markCount == Math.Round(markCount, 0)) ? curPosition.ToString() : curPosition.ToString(markFormat);
                        SizeF tm1 = g.MeasureString(markValue, markFont);
                        // Label is centred on the mark by its measured width, and sits half the
                        // font size above lineEnd.
                        g.DrawString(markValue, markFont, brush, new PointF((float)(d - (tm1.Width / 2)), lineEnd - markFontSize / 2));

                    }
                    if (!(curPosition < 0 && curPosition + markCount > 0))
                    {
                        // A one-pixel tick at the mark on the track's lower edge, plus a half-step
                        // line from lineEnd to innerMarks.
                        g.DrawLine(pen, (float)d, (float)(innerTop + innerMarks-1), (float)d, (float)(innerTop + innerMarks));
                        g.DrawLine(pen, (float)(d + hStepSizeD / 2), (float)(lineEnd), (float)(d + hStepSizeD / 2), (float)(innerMarks));
                    }
                    curPosition += markCount;
                    d += hStepSizeD;
                }
                // Second pass runs leftwards from the same origin. Zero is already labelled, so
                // only negative positions get text, and the half-step lines fall to the left of
                // each mark.
                curPosition = 0;
                d = markCountStart;
                while (d > 0)
                {
                    if (curPosition < 0)
                    {
                        string markValue = (markCount == Math.Round(markCount, 0)) ? curPosition.ToString() : curPosition.ToString(markFormat);
                        SizeF tm1 = g.MeasureString(markValue, markFont);
                        g.DrawString(markValue, markFont, brush, new PointF((float)(d - (tm1.Width / 2)), lineEnd - markFontSize / 2));
                    }
                    g.DrawLine(pen, (float)d, (float)(innerTop + innerMarks-1), (float)d, (float)(innerTop + innerMarks));
                    g.DrawLine(pen, (float)(d - hStepSizeD / 2), (float)lineEnd, (float)(d - hStepSizeD / 2), (float)innerMarks);
                    curPosition -= markCount;
                    d -= hStepSizeD;

                }

                // Same scale and snapping for the left ruler, counted from the paper's top edge.
                markWidth = 1 / (rw.Height / Host.Height);
                curPosition = 0;
                markCountStart = ClientArea.Top;
                markCount = 1 / (markWidth / 40);
                if (markCount > 1)
                {
                    markCount = Math.Ceiling(markCount);
                    if (markCount % 2 != 0)
                    {
                        markCount += (markCount % 2);
                    }
                }
                else if ((markCount < 1) && (markCount > 0.5))
                {
                    markCount = 1;
                    markFormat = "F01"; ;
                }
                else if ((markCount < 0.5) && (markCount > 0.2))
                {
                    markCount = 0.5;
                    markFormat = "F01"; ;
                }
                else if ((markCount < 0.2) && (markCount > 0.1))
                {
                    markCount = 0.2;
                    markFormat = "F01"; ;
                }
                else if ((markCount < 0.1) && (markCount > 0.05))
                {
                    markCount = 0.1;
                    markFormat = "F01"; ;
                }
                else if ((markCount < 0.05) && (markCount > 0.02))
                {
                    markCount = 0.05;
                    markFormat = "F02"; ;
                }
                else if (markCount < 0.02)
                {
                    markCount = 0.02;
                    markFormat = "F02"; ;
                }
                double vStepSizeD = markWidth * markCount / dx1mm;
                d = markCountStart;
                while (d < Host.Height)
                {
                    if (curPosition >= 0)
                    {
                        string markValue = (markCount == Math.Round(markCount, 0)) ? curPosition.ToString() : curPosition.ToString(markFormat);
                        // Vertical ruler labels use vertical text direction; the measured width
                        // serves as their length along the ruler when centring.
                        StringFormat sf = new StringFormat(StringFormatFlags.DirectionVertical) { };

                        SizeF tm1 = g.MeasureString(markValue, markFont);
                        g.DrawString(markValue, markFont, brush, new PointF(lineEnd - markFontSize / 2, (float)(d - (tm1.Width / 2))), sf);
                        sf.Dispose();

                    }
                    if (!(curPosition < 0 && curPosition + markCount > 0))
                    {
                        g.DrawLine(pen, (float)(innerTop + innerMarks - 1), (float)d, (float)(innerTop + innerMarks), (float)d);
                        g.DrawLine(pen, (float)lineEnd, (float)(d + vStepSizeD / 2), (float)(innerMarks), (float)(d + vStepSizeD / 2));
                    }
                    curPosition += markCount;
                    d += vStepSizeD;
                }
                curPosition = 0;
                d = markCountStart;
                while (d > 0)
                {
                    if (curPosition < 0)
                    {
                        string markValue = (markCount == Math.Round(markCount, 0)) ? curPosition.ToString() : curPosition.ToString(markFormat);
                        StringFormat sf = new StringFormat(StringFormatFlags.DirectionVertical) { };
                        SizeF tm1 = g.MeasureString(markValue, markFont);
                        g.DrawString(markValue, markFont, brush, new PointF(lineEnd - markFontSize / 2, (float)(d - (tm1.Width / 2))), sf);
                        sf.Dispose();
                    }

                    g.DrawLine(pen, (float)(innerTop + innerMarks-1 ), (float)d, (float)(innerTop + innerMarks), (float)d);
                    g.DrawLine(pen, (float)lineEnd, (float)(d - vStepSizeD / 2), (float)(innerMarks), (float)(d - vStepSizeD / 2));
                    curPosition -= markCount;
                    d -= vStepSizeD;

                }
                // The selection's marks go into the auxiliaries this paint draws, without invalidating the view: that
                // started the next paint, which painted the ruler again, endlessly while the view waited to redraw
                // (e.g. once the property panel docked).
                m_LastSelectionRectangle = SelectionRectangle;
                UpdateAuxiliaries();

            }
            finally
            {
                // Undoes the clip and disposes every per-paint brush, pen and the font, also on
                // the early return.
                g.Restore(OldState);
                innerBarBrush.Dispose();
                innerLineBrush.Dispose();
                innerRulerBrush.Dispose();
                innerRulerSelectedBrush.Dispose();
                pen3.Dispose();
                brush.Dispose();
                pen.Dispose();
                markFont.Dispose();

            }


        }
        /// <summary>
        /// While enabled, a press on either bar is captured and consumed.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgsF e)
        {
            if (Enabled)
            {
                // The bound is inclusive, so x = barWidth counts as being on the bar.
                if (e.Point.X <= barWidth || e.Point.Y <= barWidth)
                {
                    m_MouseCaptured = true;
                    e.Handled = true;
                }
            }
        }

        protected override void OnMouseDrag(MouseEventArgsF e)
        {

        }

        protected override Pen GetAuxiliariesPen()
        {
            return _penAuxiliaries;
        }

        /// <summary>
        /// The path is only ever created through WinformsFactory.Default, hence the assertion on
        /// the caller's factory. It is null until UpdateAuxiliaries has run.
        /// </summary>
        protected override IGraphicsPath GetCurrentAuxiliaries(IDrawingFactory drawingFactory)
        {
            TraceHelper.Assert(drawingFactory is WinformsFactory);
            return _gpCurrentMouse;
        }


        /// <summary>
        /// Builds the path from scratch. It adds a line in the top track at the mouse x and one in
        /// the left track at the mouse y, each only when the pointer is past the bar. It then adds
        /// a short line at each edge of the last selection rectangle that lies past the bar.
        /// </summary>
        private void UpdateAuxiliaries()
        {
            if (_gpCurrentMouse != null)
            {
                _gpCurrentMouse.Dispose();
            }
            _gpCurrentMouse = WinformsFactory.Default.CreateGraphicsPath(FillMode.Winding);

            // With unscaled defaults this line spans y 4 to 10, from barInnerTop to barInnerWidth.
            if (LastMousePoint.X > barWidth)
            {
                AddLine(_gpCurrentMouse, LastMousePoint.X, barInnerTop, LastMousePoint.X, barInnerWidth);

            }
            if (LastMousePoint.Y > barWidth)
            {


                AddLine(_gpCurrentMouse, barInnerTop, LastMousePoint.Y, barInnerWidth, LastMousePoint.Y);


            }
            if (!m_LastSelectionRectangle.IsEmpty)
            {
                Rectangle r = m_LastSelectionRectangle;
                // Selection marks are 6 pixels long and end 2 pixels before the bar's inner edge,
                // e.g. 10 to 16 for a bar of 18.
                int start = (int)(barWidth - (6 + 2));
                int end = (int)(barWidth - 2);
                if (r.X > barWidth)
                {
                    AddLine(_gpCurrentMouse, r.X, start, r.X, end);
                }
                if (m_LastSelectionRectangle.Y > barWidth)
                {
                    AddLine(_gpCurrentMouse, start, r.Y, end, r.Y);
                }
                if (m_LastSelectionRectangle.Right > barWidth)
                {
                    AddLine(_gpCurrentMouse, r.Right, start, r.Right, end);
                }
                if (m_LastSelectionRectangle.Bottom > barWidth)
                {
                    AddLine(_gpCurrentMouse, start, r.Bottom, end, r.Bottom);
                }
            }
        }

        /// <summary>
        /// Last pointer position rounded up; Point.Empty after each paint.
        /// </summary>
        private Point LastMousePoint { get; set; }

        protected override void OnMouseMove(MouseEventArgsF e)
        {
            if (Host == null)
            {
                return;
            }
            if (CanEnableByMouse)
            {
                // The toggle line is the bar's inner edge when enabled, and position 2 when not.
                // The pointer is on it when strictly within 2 pixels, e.g. 16 < x < 20 for a bar
                // of 18.
                int l = Enabled ? barWidth : 2;
                if ((e.Point.X < l + 2) && (e.Point.X > l - 2))
                {
                    SetCursor(Cursors.VSplit);
                    // Consumed only while captured or with no button down, so drags that began
                    // elsewhere pass through.
                    if ((m_MouseCaptured) || (e.MouseEventArgs.Button == MouseButtons.None))
                    {

                        e.Handled = true;
                    }
                }
                else
                {
                    if ((e.Point.Y < l + 2) && (e.Point.Y > l - 2))
                    {
                        SetCursor(Cursors.HSplit);
                        if ((m_MouseCaptured) || (e.MouseEventArgs.Button == MouseButtons.None))
                        {

                            e.Handled = true;
                        }
                    }
                    else
                    {
                        SetCursor(Cursors.Default);

                    }
                }
            }
            if (!Enabled)
            {
                return;
            }
            if (Enabled)
            {


                // Over either bar, the move is consumed under the same condition.
                if (e.Point.X <= barWidth || e.Point.Y <= barWidth)
                {
                    if ((m_MouseCaptured) || (e.MouseEventArgs.Button == MouseButtons.None))
                    {

                        e.Handled = true;
                    }



                }
            }
            // Rounding up makes moves within the same pixel compare equal and skip the rebuild.
            Point p = e.Point.Ceiling();

            if (p != LastMousePoint)
            {
                // UpdateView is called before the path is replaced and again after, once with the
                // old marks in place and once with the new.
                UpdateView();
                LastMousePoint = p;
                UpdateAuxiliaries();
                UpdateView();
            }
        }
        /// <summary>
        /// Each segment is its own closed figure, so segments are not joined to one another.
        /// </summary>
        private static void AddLine(IGraphicsPath gp, int x0, int y0, int x1, int y1)
        {
            gp.StartFigure();
            gp.AddLine(new Point(x0, y0), new Point(x1, y1));
            gp.CloseFigure();
        }
        /// <summary>
        /// Returns early when disabled, hostless, hidden or unchanged. Otherwise it rebuilds around
        /// two UpdateView calls, as OnMouseMove does.
        /// </summary>
        private void UpdateSelectionRectangle()
        {
            if ((Host == null) || (!Enabled) || (!Host.Visible))
            {
                return;
            }
            Rectangle testSelectionRectangle = SelectionRectangle;
            if (m_LastSelectionRectangle != testSelectionRectangle)
            {
                UpdateView();
                m_LastSelectionRectangle = testSelectionRectangle;
                UpdateAuxiliaries();

                UpdateView();
            }
        }

        /// <summary>
        /// A left release on the toggle line flips Enabled; the event is consumed only if the press
        /// was captured on a bar.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgsF e)
        {
            if ((e.Button == MouseButtons.Left) && (CanEnableByMouse))
            {
                var l = Enabled ? barWidth : 2;
                if (((e.Point.X < l + 2) && (e.Point.X > l - 2)) ||
                    ((e.Point.Y < l + 2) && (e.Point.Y > l - 2)))
                {
                    if (m_MouseCaptured)
                    {
                        e.Handled = true;
                    }

                    Enabled = !Enabled;
                    SetCursor(Cursors.Default);
                }
            }
            // Enabled here is the value after any toggle above, so the bar test uses the new
            // state.
            if (Enabled)
            {

                if (e.Point.X <= barWidth || e.Point.Y <= barWidth)
                {
                    if (m_MouseCaptured)
                    {
                        e.Handled = true;
                    }
                }
            }
            // Capture always ends with the release.
            m_MouseCaptured = false;

        }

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

        protected override void OnGestureNotify(GestureNotifyEventArgsF e)
        {
        }


        /// <summary>
        /// Cursor reported to the host; only SetCursor changes it.
        /// </summary>
        private Cursor m_CurrentCursor = Cursors.Default;
        public override Cursor Cursor
        {
            get
            {
                return m_CurrentCursor;
            }
        }
        private bool m_CursorChanged;
        /// <summary>
        /// The flag stays set until the host calls ResetCursorChanged.
        /// </summary>
        protected override bool QueryCursorChanged()
        {
            return m_CursorChanged;
        }

        protected override void ResetCursorChanged()
        {
            m_CursorChanged = false;
        }

        /// <summary>
        /// Any non-default cursor counts as a change even if it is already current; Default counts
        /// only when it differs. While the flag is still set, every call raises OnUpdateCursor.
        /// </summary>
        private void SetCursor(Cursor c)
        {
            if (c != Cursors.Default)
            {
                m_CursorChanged = true;
            }
            if ((c == Cursors.Default) && (m_CurrentCursor != c))
            {
                m_CursorChanged = true;
            }
            m_CurrentCursor = c;
            if (m_CursorChanged)
            {

                OnUpdateCursor(new WindowlessComponentEventArgs(EventArgs.Empty));
            }
        }

        /// <summary>
        /// Unscaled pixel sizes for the bar thickness, track size and offset, and label start. The
        /// constructor scales them and Paint may enlarge them.
        /// </summary>
        private int barWidth = 18;
        private int barInnerWidth = 10;
        private int barInnerTop = 4;
        private int lineStart=7;
        /// <summary>
        /// Detaches from the host's paint event and stops the auxiliaries. An equal delegate for
        /// the same method and target removes the original. It then drops EnabledChanged
        /// subscribers and frees the path before the base disposes.
        /// </summary>
        public override void Dispose()
		{
            if (Host != null)
            {
				Host.CustomSelectionPaint -= new PaintEventHandlerF(m_HostControl_MyPaint);
                StopDisplayAuxiliaries();
            }
            EnabledChanged = null;
            if (_gpCurrentMouse != null)
            {
                _gpCurrentMouse.Dispose();
                _gpCurrentMouse = null;
            }
            base.Dispose();
        }
    }
}
