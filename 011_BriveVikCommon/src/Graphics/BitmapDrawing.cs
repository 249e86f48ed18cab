/*
 * Redirects drawing into an off-screen bitmap covering part of a target surface, then composites
 * that bitmap back onto the target so its content lies over what was drawn before. Begin snaps the
 * requested area to whole device pixels, creates a bitmap and a graphics for it carrying the
 * target's settings, and returns that graphics; End draws the bitmap back at the same place and
 * releases both. A stack of saved states lets Begin and End nest, each End finishing the most
 * recent Begin.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Drawing2D;
namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// Zeichnet in ein Bitmap, und ersetzt das Ausgabemedium durch das Bitmap.
    /// Dadurch ist Transparenz möglich, weil wir ein zweites Bild zeichnen können
    /// und es später über das ursprüngliche Bild drauflegen
    /// </summary>
    public class BitmapDrawing
    {
        #region Konstruktor
        public BitmapDrawing()
        {
            this.BitmapFormat = PixelFormat.Format32bppArgb;
			this.DoAutoAdaptions = true;
        }
        #endregion


        #region Public Eigenschaften
        public PixelFormat BitmapFormat
        {
            get;
            set;
        }
        public bool DoAutoAdaptions
        {
            get;
            set;
        }
        #endregion

        #region Interne Hilfsklasse, Datensicherung

        /// <summary>
        /// Record of one Begin call: the surface it replaced, the bitmap and its graphics, the
        /// destination in world units, and whether setup succeeded; when Valid is false only
        /// ReplacedGraphics is set.
        /// </summary>
        private class SavedState
        {
            public IGraphics ReplacedGraphics;
            public IGraphics NewGraphics;
            public IBitmap Bitmap;
            public RectangleF DestinationArea;
            public bool Valid;
        }
		System.Collections.Generic.Stack<SavedState> m_replacedGraphics = new Stack<SavedState>();
        #endregion


        #region BeginExp
        public IGraphics Begin(IGraphics g, RectangleF paintableArea)
        {
            return Begin(g, paintableArea, true);
        }

        /// <summary>
        /// Transforms only the top-left and bottom-right corners and rebuilds width and height from
        /// their differences.
        /// </summary>
        static RectangleF TransformRect(RectangleF src, IGraphics g, BriveVik.Drawing.Drawing2D.CoordinateSpace cDst, BriveVik.Drawing.Drawing2D.CoordinateSpace cSrc)
        {
            PointF[] pts= new PointF[2];
            pts[0]=new PointF( src.Left, src.Top);
            pts[1]=new PointF( src.Right, src.Bottom);
            g.TransformPoints(cDst, cSrc, pts);
            RectangleF ret=new RectangleF(pts[0].X, pts[0].Y, 
                pts[1].X-pts[0].X,
                pts[1].Y-pts[0].Y);
            return ret;
        }

        static RectangleF TransformRectToDevice(RectangleF src, IGraphics g)
        {
            return TransformRect(src, g, BriveVik.Drawing.Drawing2D.CoordinateSpace.Device, BriveVik.Drawing.Drawing2D.CoordinateSpace.World);
        }
        static RectangleF TransformRectFromDevice(RectangleF src, IGraphics g)
        {
            return TransformRect(src, g, BriveVik.Drawing.Drawing2D.CoordinateSpace.World, BriveVik.Drawing.Drawing2D.CoordinateSpace.Device);
        }

		/// <summary>
		/// When condition is false or g is null, nothing is set up and g itself is returned; any
		/// exception during setup is swallowed with the same result.
		/// </summary>
		public IGraphics Begin(IGraphics g, RectangleF paintableArea, bool condition)
		{
			SavedState s = new SavedState();
			s.ReplacedGraphics = g;
			s.Valid = false;

			IGraphics retval = g;
			condition &= g != null;
			if (condition)
			{ 
				try
				{ 
					RectangleF r_dest_dev = TransformRectToDevice(paintableArea, g);
					// Rounds the device rectangle outward to whole pixels and pads width and
					// height by 2, e.g. left 10.3, top 5.7, size 100.2 x 50 becomes (10, 5, 103,
					// 52).
					Rectangle r_dest_dev_i = new Rectangle(
						(int)Math.Floor(r_dest_dev.Left),
						(int)Math.Floor(r_dest_dev.Top),
						(int)Math.Ceiling(r_dest_dev.Width + 2.0f),
						(int)Math.Ceiling(r_dest_dev.Height + 2.0f)); //ceiling wird bei Runden auf ganze Zahlen verwendet, also Ceiling(-4.1) = -4 und Floor(-4.1) = -5
					/*** WARNUNG
						* Die Transformation muss bei der vorhandenen Grafik (oder einer identischen) sein,
						* wenn sie nicht exakt gemacht wird, gibt es aufgrund einer Ungenauigkeit ein schwarzes Bild!
						* *****/
					paintableArea = TransformRectFromDevice((RectangleF)r_dest_dev_i, g);
					RectangleF r = paintableArea.TransformRect(g.Transform);
					IBitmap b = g.DrawingFactory.CreateBitmap(r_dest_dev_i.Width,
																	r_dest_dev_i.Height,
																	g);
					IGraphics bg = g.DrawingFactory.CreateGraphics(b);
					bg.PageUnit = g.PageUnit;
					bg.SmoothingMode = g.SmoothingMode;

					bg.CompositingMode = g.CompositingMode;
					bg.CompositingQuality = g.CompositingQuality;
					bg.InterpolationMode = g.InterpolationMode;
					bg.TextRenderingHint = g.TextRenderingHint;
					bg.Transform = g.Transform;
					// Appending the negative offset after g's transform moves the destination's
					// top-left to the bitmap origin, so callers keep drawing in their usual world
					// coordinates.
					bg.TranslateTransform(-r.Left, -(r.Top), MatrixOrder.Append);
					RectangleF rrr = paintableArea.TransformRect(bg.Transform);

					s.NewGraphics = bg;
					s.Bitmap = b;
					s.DestinationArea = paintableArea;
					s.Valid = true;
					retval = bg;
				}
				catch
				{

				}
			}

			// Pushed whether or not setup succeeded, so every Begin needs exactly one End.
			m_replacedGraphics.Push(s);

			return retval;
		}

        public ImageAttributes BitmapPaintAttributes
        {
            get;
            set;
        }

        public IGraphics End()
        {
            SavedState s = m_replacedGraphics.Pop();

            if (!s.Valid)
            {
                return s.ReplacedGraphics;
            }
            s.NewGraphics.Dispose();

            // The target's interpolation mode and transform are saved here and restored after
            // drawing, so the caller's surface leaves End with its previous settings.
            InterpolationMode im = s.ReplacedGraphics.InterpolationMode;
            s.ReplacedGraphics.InterpolationMode = BriveVik.Drawing.Drawing2D.InterpolationMode.High;
            Point p = s.DestinationArea.Location.TransformPoint(s.ReplacedGraphics.Transform).Ceiling();
            var rrr = s.DestinationArea.TransformRect(s.ReplacedGraphics.Transform).Ceiling();
            Matrix save = s.ReplacedGraphics.Transform;
            // With the transform reset, the bitmap is drawn in device pixels at the position
            // computed from the old transform, rounded up to whole pixels.
            s.ReplacedGraphics.ResetTransform();
            if (BitmapPaintAttributes == null)
            {
                s.ReplacedGraphics.DrawImageUnscaled(s.Bitmap, p);
            }
            else
            {
                // With attributes set, the whole bitmap is stretched into the transformed
                // destination rectangle instead of drawn unscaled.
                s.ReplacedGraphics.DrawImage(s.Bitmap, rrr, 0, 0, s.Bitmap.Width, s.Bitmap.Height, GraphicsUnit.Pixel, BitmapPaintAttributes);
            }
            s.ReplacedGraphics.Transform = save;
            s.ReplacedGraphics.InterpolationMode = im;
            s.Bitmap.Dispose();
            return s.ReplacedGraphics;
        }

		public static bool IsAlphaChannelSupported(IGraphics g)
		{
			// Reports no alpha support only when the device info names a printer whose name
			// contains "pdf" in any case; with no device info or printer name it reports support.
			return !HackIsPdfPrinter(g);
		}

		private static bool HackIsPdfPrinter(IGraphics g)
		{
			System.Drawing.Printing.PrinterSettings ps;
			if (!GraphicsAdditionalInfo.Instance.GetDeviceInfo(g, out ps))
			{
				return false;
			}
			if (ps == null || ps.PrinterName == null)
			{
				return false;
			}
			return ps.PrinterName.ToLower().Contains("pdf");
		}
    }
	#endregion
}
