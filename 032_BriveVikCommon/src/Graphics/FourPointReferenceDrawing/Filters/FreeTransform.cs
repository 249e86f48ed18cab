using System;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Common.Graphics.FourPointReferenceDrawing.Filters
{
    /// <summary>
    /// Verzerrt eine Bitmap frei auf vier Eckpunkte (4-Punkt-Referenzierung). Die Ecken werden im
    /// Ring übergeben: oben links, oben rechts, unten rechts, unten links. Das Ergebnis hat die
    /// Größe des umschließenden Rechtecks der Ecken; Pixel außerhalb des Vierecks bleiben
    /// transparent.
    /// </summary>
    public class FreeTransform
    {
        private PointF[] m_corners = new PointF[4];
        private IBitmap m_source;
        private IBitmap m_result;

        /// <summary>
        /// Die vier Zielecken (oben links, oben rechts, unten rechts, unten links).
        /// </summary>
        public PointF[] FourCorners
        {
            get { return (PointF[])m_corners.Clone(); }
            set
            {
                if (value == null || value.Length < 4)
                    throw new ArgumentException("Es werden vier Eckpunkte benötigt.", nameof(value));

                float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
                for (int i = 0; i < 4; i++)
                {
                    minX = Math.Min(minX, value[i].X);
                    minY = Math.Min(minY, value[i].Y);
                    maxX = Math.Max(maxX, value[i].X);
                    maxY = Math.Max(maxY, value[i].Y);
                }

                // The corners are kept relative to the top-left of their bounds, which is the
                // origin of the result bitmap.
                m_corners = new PointF[4];
                for (int i = 0; i < 4; i++)
                    m_corners[i] = new PointF(value[i].X - minX, value[i].Y - minY);

                ImageLocation = new PointF(minX, minY);
                ImageWidth = (int)Math.Ceiling(maxX - minX);
                ImageHeight = (int)Math.Ceiling(maxY - minY);
                m_result = null;
            }
        }

        /// <summary>
        /// Obere linke Ecke des umschließenden Rechtecks der Eckpunkte.
        /// </summary>
        public PointF ImageLocation { get; private set; }

        public int ImageWidth { get; private set; }

        public int ImageHeight { get; private set; }

        /// <summary>
        /// true: bilineare Interpolation der Quellpixel, false: nächster Nachbar.
        /// </summary>
        public bool IsBilinearInterpolation { get; set; }

        /// <summary>
        /// Setzen: die Quellbitmap. Lesen: die auf die Eckpunkte verzerrte Bitmap, null wenn die
        /// Ecken keine Fläche haben oder keine Quelle gesetzt ist.
        /// </summary>
        public IBitmap Bitmap
        {
            get
            {
                if (m_result == null)
                    m_result = CreateTransformedBitmap();
                return m_result;
            }
            set
            {
                m_source = value;
                m_result = null;
            }
        }

        private IBitmap CreateTransformedBitmap()
        {
            if (m_source == null || ImageWidth <= 0 || ImageHeight <= 0)
                return null;

            int srcW = m_source.Width;
            int srcH = m_source.Height;
            if (srcW <= 0 || srcH <= 0)
                return null;

            int[] src = ReadPixels(m_source, srcW, srcH);
            int[] dst = new int[ImageWidth * ImageHeight];

            PointF a = m_corners[0], b = m_corners[1], c = m_corners[2], d = m_corners[3];
            // P(u,v) = A + u*e + v*f + u*v*g, with u along the top edge and v down the left edge.
            double ex = b.X - a.X, ey = b.Y - a.Y;
            double fx = d.X - a.X, fy = d.Y - a.Y;
            double gx = a.X - b.X + c.X - d.X, gy = a.Y - b.Y + c.Y - d.Y;

            for (int y = 0; y < ImageHeight; y++)
            {
                for (int x = 0; x < ImageWidth; x++)
                {
                    double u, v;
                    if (!InverseBilinear(x + 0.5 - a.X, y + 0.5 - a.Y, ex, ey, fx, fy, gx, gy, out u, out v))
                        continue;

                    dst[y * ImageWidth + x] = IsBilinearInterpolation
                        ? SampleBilinear(src, srcW, srcH, u * srcW - 0.5, v * srcH - 0.5)
                        : src[Clamp((int)(v * srcH), srcH) * srcW + Clamp((int)(u * srcW), srcW)];
                }
            }

            IBitmap result = m_source.DrawingFactory.CreateBitmap(ImageWidth, ImageHeight, PixelFormat.Format32bppArgb);
            WritePixels(result, dst, ImageWidth, ImageHeight);
            return result;
        }

        /// <summary>
        /// Finds (u,v) in [0,1]² with A + u*e + v*f + u*v*g = A + h; false when the point lies
        /// outside the quadrilateral.
        /// </summary>
        private static bool InverseBilinear(double hx, double hy, double ex, double ey, double fx, double fy, double gx, double gy, out double u, out double v)
        {
            const double eps = 1e-9;
            double k2 = Cross(gx, gy, fx, fy);
            double k1 = Cross(ex, ey, fx, fy) + Cross(hx, hy, gx, gy);
            double k0 = Cross(hx, hy, ex, ey);

            u = v = 0;
            if (Math.Abs(k2) < eps)
            {
                // Opposite edges parallel: the equation in v is linear.
                if (Math.Abs(k1) < eps)
                    return false;
                v = -k0 / k1;
                return SolveU(hx, hy, ex, ey, fx, fy, gx, gy, v, out u) && InRange(u) && InRange(v);
            }

            double w = k1 * k1 - 4.0 * k0 * k2;
            if (w < 0)
                return false;
            w = Math.Sqrt(w);

            v = (-k1 - w) / (2.0 * k2);
            if (SolveU(hx, hy, ex, ey, fx, fy, gx, gy, v, out u) && InRange(u) && InRange(v))
                return true;

            v = (-k1 + w) / (2.0 * k2);
            return SolveU(hx, hy, ex, ey, fx, fy, gx, gy, v, out u) && InRange(u) && InRange(v);
        }

        private static bool SolveU(double hx, double hy, double ex, double ey, double fx, double fy, double gx, double gy, double v, out double u)
        {
            // The component with the larger denominator is the better conditioned one.
            double dx = ex + gx * v;
            double dy = ey + gy * v;
            if (Math.Abs(dx) >= Math.Abs(dy))
            {
                u = dx == 0 ? 0 : (hx - fx * v) / dx;
                return dx != 0;
            }
            u = (hy - fy * v) / dy;
            return true;
        }

        private static double Cross(double ax, double ay, double bx, double by)
        {
            return ax * by - ay * bx;
        }

        private static bool InRange(double t)
        {
            return t >= -1e-6 && t <= 1 + 1e-6;
        }

        private static int Clamp(int i, int count)
        {
            return i < 0 ? 0 : (i >= count ? count - 1 : i);
        }

        private static int SampleBilinear(int[] src, int w, int h, double sx, double sy)
        {
            int x0 = (int)Math.Floor(sx);
            int y0 = (int)Math.Floor(sy);
            double tx = sx - x0;
            double ty = sy - y0;
            int x1 = Clamp(x0 + 1, w), y1 = Clamp(y0 + 1, h);
            x0 = Clamp(x0, w);
            y0 = Clamp(y0, h);

            int p00 = src[y0 * w + x0], p10 = src[y0 * w + x1];
            int p01 = src[y1 * w + x0], p11 = src[y1 * w + x1];

            int result = 0;
            for (int shift = 0; shift < 32; shift += 8)
            {
                double c00 = (p00 >> shift) & 0xFF, c10 = (p10 >> shift) & 0xFF;
                double c01 = (p01 >> shift) & 0xFF, c11 = (p11 >> shift) & 0xFF;
                double top = c00 + (c10 - c00) * tx;
                double bottom = c01 + (c11 - c01) * tx;
                int value = (int)Math.Round(top + (bottom - top) * ty);
                result |= (value & 0xFF) << shift;
            }
            return result;
        }

        private static int[] ReadPixels(IBitmap bmp, int w, int h)
        {
            int[] pixels = new int[w * h];
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < h; y++)
                    Marshal.Copy(IntPtr.Add(bd.Scan0, y * bd.Stride), pixels, y * w, w);
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
            return pixels;
        }

        private static void WritePixels(IBitmap bmp, int[] pixels, int w, int h)
        {
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < h; y++)
                    Marshal.Copy(pixels, y * w, IntPtr.Add(bd.Scan0, y * bd.Stride), w);
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
        }
    }
}
