using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// Helper class to do drawing on a Bitmap. It takes and possibly adapts transformations to do this.
	/// </summary>
	public class BitmapDrawing
	{
        /// <summary>
        /// Stores the original graphics while the new graphics is set on top of the stack.
        /// </summary>
        /// <returns></returns>
        Stack<SavedState> m_replacedGraphics = new Stack<SavedState>();

		/// <summary>
		/// Creates the <code>BitmapDrawing</code>.
		/// </summary>
		public BitmapDrawing() {
			// defaults
			BitmapFormat=PixelFormat.Format32bppArgb;
			DoAutoAdaptions=true;
		}

        /// <summary>
        /// Determines the used BitmapFormat.
        /// </summary>
        /// <returns></returns>
        public PixelFormat BitmapFormat { get; set; }

        /// <summary>
        /// Determines if the Scaling (not rotation!) of the destination <see cref="Graphics"/> instance should be reset
        /// so that it will work in absolute terms. That means that it is ensured that what is drawn is directly
        /// on the pixels independant of the settings of the <see cref="Graphics"/> object.
        /// </summary>
        public bool DoAutoAdaptions { get; set; }

        /// <summary>
        /// Creates a <see cref="Bitmap"/> that is described by the scale of the <see cref="DestinationGraphics"/>
        /// and the <c>paintableArea</c>.
        /// <p>
        /// In some cases it would be very costly to render a complex image multiple times. Therefore, it might
        /// be desirable to render the image only once on a Bitmap and use that Bitmap to paint the image afterwards.
        /// The usage should then be something like this:
        /// <code>
        /// Bitmap bitmap = BitmapDrawing.Begin(graphics, paintableArea);
        /// ... drawing to bitmap
        /// BitmapDrawing.End();
        /// g.DrawImage(bitmap, paintableArea);
        /// </code>
        /// </p>
        /// The <code>graphics</code> will not be modified at all when <code>End()</code> is called.
        /// <p>
        /// A call to <code>DrawBitmap</code> will draw on the high-resolution <code>Graphics</code> even
        /// though it got a <code>Graphics</code> after calling <code>Begin</code>.
        /// </p>
        /// </summary>
        /// <param name="g"></param>
        /// <param name="paintableArea"></param>
        /// <returns></returns>
        public IGraphics Begin(IGraphics g, RectangleF paintableArea) {
			// Bitmap drawing is always attempted here; use the three-argument overload to fall
			// back to drawing on g directly.
			return Begin(g, paintableArea, true);
		}

		/// <summary>
		/// Maps a rectangle given in world coordinates onto device pixels using the current
		/// transform of g.
		/// </summary>
		static RectangleF TransformRectToDevice(RectangleF src, IGraphics g) {
			return src.TransformRect(g, CoordinateSpace.Device, CoordinateSpace.World);
		}

		/// <summary>
		/// Inverse of TransformRectToDevice: maps a device-pixel rectangle back into world
		/// coordinates of g.
		/// </summary>
		static RectangleF TransformRectFromDevice(RectangleF src, IGraphics g) {
			return src.TransformRect(g, CoordinateSpace.World, CoordinateSpace.Device);
		}

		/// <summary>
		/// Creates a <see cref="Bitmap"/> that is described by the scale of the <see cref="DestinationGraphics"/>
		/// and the <code>paintableArea</code>.
		/// </summary>
		/// <param name="g">The graphics on which the bitmap should be drawn in <see cref="BitmapDrawing.End"/>.</param>
		/// <param name="paintableArea">the area in which the drawing should be drawn when the image is drawn.</param>
		/// <param name="condition"><c>if(condition)</c>This method behaves like other methods in the framework: If the condition is
		/// false, then <code>g</code> itself is drawn on.</param>
		/// <returns></returns>
		public IGraphics Begin(IGraphics g, RectangleF paintableArea, bool condition) {
			/* A basic, working algorithm, making matrix concatenation unnecessary:
			 * 
			 * 1. Transform paintArea into device coordinates.
			 * 2. Get the bounding box from these coordinates -> new paintableArea.
			 * 3. Transform new paintableArea into world coordinates, to check how much the
			 *    previous rect has been inflated - take this to offset the translation later.
			 * 4. Create new Bitmap and Graphics from new paintableArea size.
			 * 5. Translate Graphics by the offset from 4.
			 * 6. Transform Graphics to old Graphics transformation - now the mapping works.
			 * 
			 * Then, while leaving out scaling and other elements, draw the bitmap,
			 * call rg.DrawImage(myBMP, transformedInflatedRect)
			 */

			var replacement = new SavedState { ReplacedGraphics=g, Valid=false };

            // When condition is false, g is null or any step below throws, the caller keeps
            // drawing on g itself.
            var result=g;
			// Any exception leaves the replacement marked invalid, so End() later just hands back
			// the original graphics.
			if(condition && g!=null) { try {
                // new paintable area must be large enough to contains the rectangles of corners and must not need more memory than the original rect.
                var paDev = TransformRectToDevice(paintableArea, g);
                // Normalizing is needed because a negative scale, such as a flipped y axis, yields
                // a negative width or height.
                paDev = paDev.GetNormalized();
                // Rounding outward to whole pixels keeps partly covered pixels in the bitmap; a
                // device span of 10.3 to 20.6 becomes 10 to 21, eleven pixels.
                var bmpAreaDev=Rectangle.FromLTRB((int)Math.Floor(paDev.Left), (int)Math.Floor(paDev.Top),
                    (int)Math.Ceiling(paDev.Right), (int)Math.Ceiling(paDev.Bottom));

                // The paintable area is widened to match the pixel-aligned box, so world and
                // bitmap pixels line up exactly.
                paintableArea = TransformRectFromDevice(bmpAreaDev, g);
                var paintableAreaOriginal = paintableArea;

                paintableArea = paintableArea.GetNormalized();
                var transPaintArea=paintableArea.TransformRect(g.Transform);

                // The bitmap is exactly one pixel per device pixel of the aligned box, so its size
                // follows the current zoom.
                var bitmap = g.DrawingFactory.CreateBitmap(bmpAreaDev.Width, bmpAreaDev.Height, g);
				var newgraphics = g.DrawingFactory.CreateGraphics(bitmap);

				// settings settings
				newgraphics.PageUnit=g.PageUnit;
				// Copying these settings makes the off-screen rendering look the same as drawing
				// on g directly.
				newgraphics.SmoothingMode=g.SmoothingMode;
				newgraphics.CompositingMode=g.CompositingMode;
				newgraphics.CompositingQuality=g.CompositingQuality;
				newgraphics.InterpolationMode=g.InterpolationMode;
				// don't care otherwise
				newgraphics.TextRenderingHint=g.TextRenderingHint;

                Matrix newTransformation = null;
                var invert = g.Transform.M22 < 0; // y axis is inversed

                // These two steps are overwritten by the assignment below, which sets the
                // transform from the area mapping alone.
                newgraphics.Transform = g.Transform;
                newgraphics.TranslateTransform(-transPaintArea.Left, -transPaintArea.Top, MatrixOrder.Append);

                // Maps the widened world rectangle onto the whole bitmap, from (0,0) to
                // (Width,Height).
                newTransformation =
                    paintableAreaOriginal.GetTransformation(new RectangleF(0, 0, bitmap.Width, bitmap.Height));

                newgraphics.Transform = newTransformation;

                var t=paintableArea.TransformRect(newgraphics.Transform);

                // set information for restore later
                replacement.NewGraphics = newgraphics;
                replacement.Bitmap = bitmap;

                replacement.DestinationArea = paintableArea;
                replacement.BmpAreaDev = bmpAreaDev;
                replacement.Valid = true;
                result = newgraphics;
			} catch {} }
            // A state is pushed even when Begin fails, so every Begin must be matched by exactly
            // one End.
            m_replacedGraphics.Push(replacement);

			return result;
		}

        /// <summary>
        /// Determines which ImageAttributes should be used when the resulting bitmap is drawn on the original <see cref="Graphics"/>
        /// instance.
        /// </summary>
        public ImageAttributes BitmapPaintAttributes { get; set; }

		/// <summary>
		/// Ends the drawing of the <see cref="Bitmap"/>.
		/// </summary>
		public IGraphics End() {
            // Throws InvalidOperationException if End is called more often than Begin.
            SavedState replacement = m_replacedGraphics.Pop();
			if(!replacement.Valid) return replacement.ReplacedGraphics;

			// The bitmap graphics is disposed before the bitmap is read, so pending drawing on it
			// is finished.
			replacement.NewGraphics.Dispose();
			var ipMode=replacement.ReplacedGraphics.InterpolationMode;
			// The transform is reset so the bitmap lands on device pixels at BmpAreaDev without
			// being scaled again; both settings are restored afterwards.
			replacement.ReplacedGraphics.InterpolationMode=InterpolationMode.High;
			var pointF=replacement.BmpAreaDev.Location;
			var rectangle=replacement.BmpAreaDev;
			var t=replacement.ReplacedGraphics.Transform;
			replacement.ReplacedGraphics.ResetTransform();
			if(BitmapPaintAttributes==null) {
				// Without attributes the bitmap is copied one to one at the top-left device pixel.
				replacement.ReplacedGraphics.DrawImageUnscaled(replacement.Bitmap, pointF);
			} else {
				replacement.ReplacedGraphics.DrawImage(replacement.Bitmap, rectangle, 0, 0, rectangle.Width, rectangle.Height, GraphicsUnit.Pixel, BitmapPaintAttributes);
			}
			replacement.ReplacedGraphics.Transform=t;
			replacement.ReplacedGraphics.InterpolationMode=ipMode;
			// The bitmap is disposed here, so GetBitmap must be called before End to use it.
			replacement.Bitmap.Dispose();

			return replacement.ReplacedGraphics;
		}

		/// <summary>
		/// Gets the bitmap that has been drawn on during the last <see cref="Begin(IGraphics, RectangleF)"/>
		/// statement.
		/// </summary>
		/// <returns></returns>
		public IBitmap GetBitmap() {
            // Returns the bitmap of the innermost open Begin, or null if none is open or that
            // Begin failed.
            if (m_replacedGraphics.Count == 0) return null;
			return m_replacedGraphics.Peek().Bitmap;
		}

		/// <summary>
		/// Draws the <code>bmp</code> on the <code>Graphics</code> <code>g</code> in
		/// the area <code>paintableArea</code>.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="bmp"></param>
		/// <param name="paintableArea"></param>
		public static void DrawBitmap(IGraphics g, IBitmap bmp, RectangleF paintableArea) {
			var rtd=TransformRectToDevice(paintableArea, g);
			rtd = rtd.GetNormalized();
			// The bitmap is placed at the outward-rounded top-left device pixel, the same spot
			// Begin used.
			var p1=new Point((int)Math.Floor(rtd.Left), (int)Math.Floor(rtd.Top));
            // Saving the state keeps the transform reset below from leaking to the caller, even
            // when drawing throws.
            GraphicsState gs = g.Save();

			try {
				var p0=PointOps.TransformPoint(paintableArea.Location, g.Transform);
				g.ResetTransform();
				
				g.DrawImage(bmp, p1);
			} finally { g.Restore(gs); }
		}

        /// <summary>
        /// Stores important information about the replaced graphics state.
        /// </summary>
        private class SavedState
        {
            /// <summary>
            /// The graphics that has been substituted.
            /// </summary>
            public IGraphics ReplacedGraphics;
            /// <summary>
            /// The new graphics wrapped around the <see cref="Bitmap"/>.
            /// </summary>
            public IGraphics NewGraphics;
            /// <summary>
            /// The bitmap on which the new graphics was wrapped around.
            /// </summary>
            public IBitmap Bitmap;
            /// <summary>
            /// The original destination area that the new bitmap would have to be drawn on when the old graphics state was to be
            /// restored.
            /// </summary>
            public RectangleF DestinationArea;
            /// <summary>
            /// The area that the bitmap is associated with in transformed coordinates.
            /// </summary>
            public Rectangle BmpAreaDev;
            /// <summary>
            /// True, if the result from Begin() is valid. False if the area was too big.
            /// </summary>
            public bool Valid=false;
        }
    }
}
