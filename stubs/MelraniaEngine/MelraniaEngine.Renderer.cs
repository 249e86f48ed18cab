// Stand-in for the native MELRANIA map engine (the C++ half of BriveVik.BrinoVik, not in the source).
// This file: drawing of areas, borders, texts, symbols and free objects through the program's IGraphics
// (BriveVik.Drawing), the boxes the hit tests use, and small geometry helpers.
using System;
using System.Collections.Generic;
using BriveVik.BrinoVik;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace MelraniaEngine
{
    internal static class MelraniaRenderer
    {
        // A text without a text style: a tenth of a map unit high, readable on a map in degrees (as the maps made
        // from GeoJSON are).
        private static readonly Font s_defaultFont = new Font("Arial", 0.1f, FontStyle.Regular, GraphicsUnit.World);

        // Map units per point at the last text drawn: the box of a text in a points font (which keeps its size as the map is
        // zoomed) is reckoned by it where no graphics is at hand, as the engine's text boxes come from its last drawing.
        private static float s_unitsPerPoint;

        // Map units a point takes on the sheet the maps are drawn on (0 if not known), given by the program for each drawing
        // (MGeographie.UnitsPerPoint): a text in points is that size on the sheet and grows and shrinks with its zoom.
        internal static float SheetUnitsPerPoint;

        public static Font FontOf(MTextdarstellung td)
        {
            return td != null && td.Schriftart != null ? td.Schriftart : s_defaultFont;
        }

        /// <summary>The bounding box of a free object: the text box for texts, the symbol square for symbols.</summary>
        public static RectangleF FreeObjectBounds(GeoTemplate t, GeoFreeObject fo, IGraphics g)
        {
            if (fo.Kind == FreeObjectKind.Text)
            {
                MTextdarstellung td;
                t.Textdarstellungen.TryGetValue(fo.TextdarstellungID, out td);
                return TextBox(td, fo.Name, fo.Mittelpunkt, g);
            }
            MSymboldarstellung sd;
            float s = t.Symboldarstellungen.TryGetValue(fo.SymboldarstellungID, out sd) ? sd.Size : 1000f;
            return new RectangleF(fo.Mittelpunkt.X - s / 2f, fo.Mittelpunkt.Y - s / 2f, s, s);
        }

        /// <summary>The box of a text centred on the point (measured with g, else estimated from the font size).</summary>
        public static RectangleF TextBox(MTextdarstellung td, string text, PointF center, IGraphics g)
        {
            Font font = FontOf(td);
            SizeF size = MeasureText(text, font, g);
            return new RectangleF(center.X - size.Width / 2f, center.Y - size.Height / 2f, size.Width, size.Height);
        }

        public static SizeF MeasureText(string text, Font font, IGraphics g)
        {
            text = text ?? "";
            if (g != null)
            {
                // As in DrawText, with the transform's scale taken out of the transform (and put into a World-unit font).
                Matrix m = g.Transform;
                float scale = (float)Math.Sqrt(Math.Abs(m.M11 * m.M22 - m.M12 * m.M21));
                if (scale > 0f)
                {
                    GraphicsState state = g.Save();
                    try
                    {
                        g.ScaleTransform(1f / scale, 1f / scale, MatrixOrder.Prepend);
                        SizeF size = g.MeasureString(text, Unscaled(font, scale));
                        return new SizeF(size.Width / scale, size.Height / scale);
                    }
                    finally
                    {
                        g.Restore(state);
                    }
                }
                return g.MeasureString(text, font);
            }
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string l in lines)
            {
                longest = Math.Max(longest, l.Length);
            }
            float em = font.Unit == GraphicsUnit.World || s_unitsPerPoint == 0f ? font.Size : font.SizeInPoints * s_unitsPerPoint;
            return new SizeF(em * longest * 0.6f, em * 1.2f * lines.Length);
        }

        // The font for the transform with its scale taken out: a World font (map units) with that scale put into it, a font in
        // points as well when the map units of a point on the sheet are known, else as it is (its size on the device).
        private static Font Unscaled(Font font, float scale)
        {
            if (font.Unit == GraphicsUnit.World)
            {
                return new Font(font.FontFamily, font.Size * scale, font.Style, font.Unit);
            }
            return SheetUnitsPerPoint > 0f ? new Font(font.FontFamily, font.SizeInPoints * SheetUnitsPerPoint * scale, font.Style, GraphicsUnit.World) : font;
        }

        public static RectangleF Bounds(PointF[] pts)
        {
            if (pts == null || pts.Length == 0)
            {
                return RectangleF.Empty;
            }
            float x0 = pts[0].X, y0 = pts[0].Y, x1 = x0, y1 = y0;
            foreach (PointF p in pts)
            {
                x0 = Math.Min(x0, p.X); y0 = Math.Min(y0, p.Y); x1 = Math.Max(x1, p.X); y1 = Math.Max(y1, p.Y);
            }
            return new RectangleF(x0, y0, x1 - x0, y1 - y0);
        }

        /// <summary>Shortest distance from the point to the polyline (closed: the ring).</summary>
        public static double DistanceToLine(PointF p, PointF[] pts, bool closed)
        {
            if (pts == null || pts.Length == 0)
            {
                return double.MaxValue;
            }
            double best = Dist(p, pts[0]);
            int n = closed ? pts.Length : pts.Length - 1;
            for (int i = 0; i < n; i++)
            {
                PointF a = pts[i], b = pts[(i + 1) % pts.Length];
                double dx = b.X - a.X, dy = b.Y - a.Y, len = dx * dx + dy * dy;
                double t = len == 0 ? 0 : ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len;
                t = Math.Max(0, Math.Min(1, t));
                double qx = a.X + t * dx - p.X, qy = a.Y + t * dy - p.Y;
                best = Math.Min(best, Math.Sqrt(qx * qx + qy * qy));
            }
            return best;
        }

        private static double Dist(PointF a, PointF b)
        {
            double dx = a.X - b.X, dy = a.Y - b.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>A point inside the ring: the centroid if it lies inside, else the middle of the widest
        /// inner stretch of the horizontal line through the centre of the box.</summary>
        public static PointF InnerPoint(PointF[] ring)
        {
            double a = 0, cx = 0, cy = 0;
            for (int i = 0, j = ring.Length - 1; i < ring.Length; j = i++)
            {
                double f = (double)ring[j].X * ring[i].Y - (double)ring[i].X * ring[j].Y;
                a += f;
                cx += (ring[j].X + ring[i].X) * f;
                cy += (ring[j].Y + ring[i].Y) * f;
            }
            if (Math.Abs(a) > 1e-12)
            {
                PointF c = new PointF((float)(cx / (3 * a)), (float)(cy / (3 * a)));
                if (RingContains(ring, c))
                {
                    return c;
                }
            }
            RectangleF box = Bounds(ring);
            float y = box.Top + box.Height / 2f;
            List<float> xs = new List<float>();
            for (int i = 0, j = ring.Length - 1; i < ring.Length; j = i++)
            {
                if ((ring[i].Y > y) != (ring[j].Y > y))
                {
                    xs.Add(ring[i].X + (y - ring[i].Y) * (ring[j].X - ring[i].X) / (ring[j].Y - ring[i].Y));
                }
            }
            xs.Sort();
            float bestX = box.Left + box.Width / 2f, bestW = -1f;
            for (int k = 0; k + 1 < xs.Count; k += 2)
            {
                if (xs[k + 1] - xs[k] > bestW)
                {
                    bestW = xs[k + 1] - xs[k];
                    bestX = (xs[k] + xs[k + 1]) / 2f;
                }
            }
            return new PointF(bestX, y);
        }

        public static bool RingContains(PointF[] ring, PointF pt)
        {
            bool inside = false;
            for (int i = 0, j = ring.Length - 1; i < ring.Length; j = i++)
            {
                if (((ring[i].Y > pt.Y) != (ring[j].Y > pt.Y)) &&
                    (pt.X < (ring[j].X - ring[i].X) * (pt.Y - ring[i].Y) / (ring[j].Y - ring[i].Y) + ring[i].X))
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>true if a style with this visibility range is shown at the level.</summary>
        public static bool IsVisible(float from, float to, bool invisible, float level, bool ignoreZoomLevel)
        {
            if (invisible)
            {
                return false;
            }
            if (ignoreZoomLevel || level == SpecialVisibilities.Always || level == SpecialVisibilities.Invalid)
            {
                return true;
            }
            return level >= from && level <= to;
        }

        /// <summary>Fills an area; its rings are joined so that inner rings become holes (alternate fill).</summary>
        public static void FillArea(IGraphics g, Brush br, Pen pen, List<PointF[]> rings)
        {
            if (rings.Count == 0)
            {
                return;
            }
            PointF[] pts;
            if (rings.Count == 1)
            {
                pts = rings[0];
            }
            else
            {
                List<PointF> all = new List<PointF>();
                PointF anchor = rings[0].Length > 0 ? rings[0][0] : PointF.Empty;
                foreach (PointF[] ring in rings)
                {
                    if (ring.Length == 0)
                    {
                        continue;
                    }
                    all.AddRange(ring);
                    all.Add(ring[0]);
                    all.Add(anchor);
                }
                pts = all.ToArray();
            }
            if (pts.Length < 3)
            {
                return;
            }
            if (br != null)
            {
                g.FillPolygon(br, pts, FillMode.Alternate);
            }
            if (pen != null)
            {
                foreach (PointF[] ring in rings)
                {
                    if (ring.Length >= 2)
                    {
                        g.DrawPolygon(pen, ring);
                    }
                }
            }
        }

        /// <summary>Draws a border: the line with its pen and, for double lines, the inner line with the fill.</summary>
        public static void DrawBorder(IGraphics g, Pen pen, Brush fill, PointF[] pts)
        {
            if (pts == null || pts.Length < 2)
            {
                return;
            }
            if (pen != null)
            {
                g.DrawLines(pen, pts);
            }
            if (fill != null && pen != null && pen.Width > 0)
            {
                using (Pen inner = new Pen(fill, pen.Width / 2f))
                {
                    g.DrawLines(inner, pts);
                }
            }
        }

        /// <summary>
        /// Draws a text centred on the point with the text style (foreground colour, halo or shadow in the
        /// background colour, a box if Border is set), turned by the angle; a mirrored map transform is
        /// undone around the point so the text reads upright. Returns the box of the text.
        /// </summary>
        public static RectangleF DrawText(IGraphics g, MTextdarstellung td, string text, PointF pt, float angle, StringFormat format, bool measureOnly)
        {
            Font font = FontOf(td);
            SizeF size = MeasureText(text, font, g);
            RectangleF box = new RectangleF(pt.X - size.Width / 2f, pt.Y - size.Height / 2f, size.Width, size.Height);
            if (measureOnly || string.IsNullOrEmpty(text))
            {
                return box;
            }
            Color vg = td != null ? td.Vg : Color.Black;
            Color hg = td != null ? td.Hg : Color.White;
            GraphicsState state = g.Save();
            try
            {
                Matrix m = g.Transform;
                bool mirrored = m.M11 * m.M22 - m.M12 * m.M21 < 0;
                g.TranslateTransform(pt.X, pt.Y, MatrixOrder.Prepend);
                if (mirrored)
                {
                    g.ScaleTransform(1f, -1f, MatrixOrder.Prepend);
                }
                if (angle != 0f)
                {
                    g.RotateTransform(-angle, MatrixOrder.Prepend);
                }
                // libgdiplus applies the transform's scale to a font twice (a label of 10 units on a map at 180 pixels
                // a unit went to Pango as 244,000 pt, a 12 pt label as 158,066 pt, and every later paint failed): the
                // text is drawn with that scale taken out of the transform, and put into the font (see Unscaled); a font in
                // points is sized by the map units of a point on the sheet, so it zooms with the sheet as the map does.
                float scale = (float)Math.Sqrt(Math.Abs(m.M11 * m.M22 - m.M12 * m.M21));
                if (scale > 0f)
                {
                    g.ScaleTransform(1f / scale, 1f / scale, MatrixOrder.Prepend);
                    s_unitsPerPoint = SheetUnitsPerPoint > 0f ? SheetUnitsPerPoint : g.DpiY / 72f / scale;
                    font = Unscaled(font, scale);
                    size = new SizeF(size.Width * scale, size.Height * scale);
                }
                StringFormat sf = new StringFormat(format ?? new StringFormat());
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                RectangleF local = new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
                if (td != null && !td.Transparent)
                {
                    using (SolidBrush bg = new SolidBrush(hg))
                    {
                        g.FillRectangle(bg, local.X, local.Y, local.Width, local.Height);
                    }
                }
                if (td != null && td.Border)
                {
                    using (Pen p = new Pen(vg, 0f))
                    {
                        g.DrawRectangle(p, local.X, local.Y, local.Width, local.Height);
                    }
                }
                if (td != null && (td.Halo || td.Shadow))
                {
                    float d = font.Size / 12f;
                    using (SolidBrush hb = new SolidBrush(hg))
                    {
                        if (td.Halo)
                        {
                            for (int dx = -1; dx <= 1; dx++)
                            {
                                for (int dy = -1; dy <= 1; dy++)
                                {
                                    if (dx != 0 || dy != 0)
                                    {
                                        g.DrawString(text, font, hb, new RectangleF(local.X + dx * d, local.Y + dy * d, local.Width, local.Height), sf);
                                    }
                                }
                            }
                        }
                        else
                        {
                            g.DrawString(text, font, hb, new RectangleF(local.X + d, local.Y + d, local.Width, local.Height), sf);
                        }
                    }
                }
                using (SolidBrush fb = new SolidBrush(vg))
                {
                    g.DrawString(text, font, fb, local, sf);
                }
            }
            finally
            {
                g.Restore(state);
            }
            return box;
        }

        /// <summary>
        /// Draws one of the engine's hard-coded symbols centred on the point: 1 circle, 2 square,
        /// 3 triangle, 4 diamond, 5 triangle down, 6 cross, 7 star, 8 hexagon, 9 ring, 10 plus, 11 pentagon,
        /// 12 octagon. Fill in the background colour, outline in the foreground colour.
        /// </summary>
        public static RectangleF DrawSymbol(IGraphics g, MSymboldarstellung sd, PointF pt, float sizeOverride)
        {
            float s = sizeOverride > 0 ? sizeOverride : (sd != null ? sd.Size : 1000f);
            float r = s / 2f;
            RectangleF box = new RectangleF(pt.X - r, pt.Y - r, s, s);
            if (g == null)
            {
                return box;
            }
            int nr = sd != null ? sd.SymbolNumber : 1;
            Color vg = sd != null ? sd.Vg : Color.Black;
            Color hg = sd != null ? sd.Hg : Color.Red;
            using (SolidBrush br = new SolidBrush(hg))
            using (Pen pen = new Pen(vg, s / 10f))
            {
                if (sd != null && sd.Shadow)
                {
                    using (SolidBrush sb = new SolidBrush(Color.FromArgb(128, 64, 64, 64)))
                    {
                        g.FillEllipse(sb, box.X + s / 8f, box.Y + s / 8f, s, s);
                    }
                }
                switch (nr)
                {
                    case 2:
                        g.FillRectangle(br, box.X, box.Y, s, s);
                        g.DrawRectangle(pen, box.X, box.Y, s, s);
                        break;
                    case 3:
                        Polygon(g, br, pen, pt, r, 3, -90);
                        break;
                    case 4:
                        Polygon(g, br, pen, pt, r, 4, 0);
                        break;
                    case 5:
                        Polygon(g, br, pen, pt, r, 3, 90);
                        break;
                    case 6:
                        g.DrawLine(pen, box.Left, box.Top, box.Right, box.Bottom);
                        g.DrawLine(pen, box.Left, box.Bottom, box.Right, box.Top);
                        break;
                    case 7:
                        Star(g, br, pen, pt, r);
                        break;
                    case 8:
                        Polygon(g, br, pen, pt, r, 6, 0);
                        break;
                    case 9:
                        g.DrawEllipse(pen, box.X, box.Y, s, s);
                        g.DrawEllipse(pen, box.X + s / 4f, box.Y + s / 4f, s / 2f, s / 2f);
                        break;
                    case 10:
                        g.DrawLine(pen, pt.X, box.Top, pt.X, box.Bottom);
                        g.DrawLine(pen, box.Left, pt.Y, box.Right, pt.Y);
                        break;
                    case 11:
                        Polygon(g, br, pen, pt, r, 5, -90);
                        break;
                    case 12:
                        Polygon(g, br, pen, pt, r, 8, 22.5);
                        break;
                    default:
                        g.FillEllipse(br, box.X, box.Y, s, s);
                        g.DrawEllipse(pen, box.X, box.Y, s, s);
                        break;
                }
            }
            return box;
        }

        private static void Polygon(IGraphics g, Brush br, Pen pen, PointF c, float r, int n, double startDeg)
        {
            PointF[] pts = new PointF[n];
            for (int i = 0; i < n; i++)
            {
                double a = (startDeg + i * 360.0 / n) * Math.PI / 180.0;
                pts[i] = new PointF(c.X + (float)(r * Math.Cos(a)), c.Y + (float)(r * Math.Sin(a)));
            }
            g.FillPolygon(br, pts, FillMode.Alternate);
            g.DrawPolygon(pen, pts);
        }

        private static void Star(IGraphics g, Brush br, Pen pen, PointF c, float r)
        {
            PointF[] pts = new PointF[10];
            for (int i = 0; i < 10; i++)
            {
                double a = (-90 + i * 36) * Math.PI / 180.0;
                float rr = i % 2 == 0 ? r : r * 0.4f;
                pts[i] = new PointF(c.X + (float)(rr * Math.Cos(a)), c.Y + (float)(rr * Math.Sin(a)));
            }
            g.FillPolygon(br, pts, FillMode.Alternate);
            g.DrawPolygon(pen, pts);
        }
    }
}
