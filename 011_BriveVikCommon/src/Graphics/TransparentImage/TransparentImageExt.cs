/*
 * Draws a TransparentImage at each midpoint of TransparentImageDrawArgs and returns the union of
 * the destination rectangles in untransformed coordinates. Images with a hard-coded vector form go
 * to DrawImagesHardcoded, which uses the shared static brush and pen. All other images are fitted
 * to their aspect ratio; per midpoint they are filled as a tiny dot, drawn directly when
 * uncolorized, or colorized through ColorizedImageCache. For small metafile output the colorized
 * drawing can go into a cached replacement bitmap, whose creation is bracketed by
 * BeginCreateBitmap and EndCreateBitmap.
 */
using System.Linq;
using System.Runtime.ExceptionServices;
using BriveVik.Common.Logging;
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics.TransparentImage.Internal;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using System;
using System.Diagnostics;
using System.ComponentModel.Design.Serialization;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Drawing.Design;
using BriveVik.Common.IO;
using BriveVik.Common.Xml;
namespace BriveVik.Common.Graphics.TransparentImage
{
	partial class TransparentImage
	{
		public static RectangleF DrawImages(TransparentImage ti, TransparentImageDrawArgs args)
		{
			// Without an image, the default symbol is drawn only when it has a hard-coded form;
			// otherwise nothing is drawn and Empty is returned.
			if (ti == null)
			{
				// Ohne eigenes Bild das Standardsymbol zeichnen, sofern es fest codiert vorliegt
				if (DefaultTransparentImage.Instance == null ||
					DefaultTransparentImage.Instance.GetAsHardcodedGraphicsOutput() == null)
					return RectangleF.Empty;
				return DefaultTransparentImage.Instance.DrawImages(args);
			}
			return ti.DrawImages(args);
		}

		public RectangleF DrawImages(TransparentImageDrawArgs args)
		{
			IImage img = null;

			// Ohne Graphics wird nicht gezeichnet
			if (args.Graphics == null)
			{
				return RectangleF.Empty;
			}

			img = GetImage;
			if (img == null)
			    return RectangleF.Empty;

			// Hard-coded vector images skip all of the bitmap and colorize handling below.
			IHardcodedGraphicsOutput hgo = GetAsHardcodedGraphicsOutput();
			if (hgo != null)
				return DrawImagesHardcoded(args);

			Size offSize = img.Size;
			SizeF size = GetAdaptedSize(args.OutputSize, offSize);
			GraphicsUnit srcUnit = GraphicsUnit.Pixel;
			RectangleF rcSrc = img.GetBounds(ref srcUnit);
		    RectangleF rcRet = RectangleF.Empty;

            foreach (PointF ptMid in args.OutputMidpoints)
            {
                RectangleF rcDest = new RectangleF(ptMid.X - size.Width/2, ptMid.Y - size.Height/2,
                                                   size.Width, size.Height);
                // Device-space rectangle, used for the tiny-size test and for the bitmap size; the
                // returned union stays in world coordinates.
                RectangleF tNewRect = rcDest.TransformRect(args.Graphics.Transform);
                rcRet = rcRet.IsEmpty ? rcDest : RectangleF.Union(rcRet, rcDest);
                // Below one device pixel in both directions, the image is reduced to a rectangle
                // filled with the drawing color.
                if (tNewRect.Width < 1.0f && tNewRect.Height < 1.0f)
                {
                    s_hardcodedImgBrush.Color = args.Color;
                    args.Graphics.FillRectangle(s_hardcodedImgBrush, rcDest);
                }
                else if (ColorizeMode == ColorizeMode.NoColorize)
                {
                    args.Graphics.DrawImage(img, rcDest, rcSrc, GraphicsUnit.Pixel);
                }
                else
                {
                    bool shouldConvert = args.ShouldConvertToBitmaps;
                    // Conversion needs the caller's request, a metafile, and a device area under
                    // MaxBitmapReplacementImageSize.
                    shouldConvert &= tNewRect.Width*tNewRect.Height < MaxBitmapReplacementImageSize && img is IMetafile;

                    IGraphics g = args.Graphics;

                    _ReplacementBitmap bitmap = null;
                    Rectangle pixelBounds = Rectangle.Empty;

                    if (shouldConvert)
                    {
                        // The pixel bounds enclose the device rectangle plus two pixels. Example:
                        // X 10.3, Y 5.7, width 20.2 and height 30.1 give (10, 5, 23, 33).
                        pixelBounds = new Rectangle((int) Math.Floor(tNewRect.X), (int) Math.Floor(tNewRect.Y),
                                                    (int) Math.Ceiling(tNewRect.Width) + 2,
                                                    (int) Math.Ceiling(tNewRect.Height) + 2);

                        using (TransparentImageDrawAttributesSrc tdATr = GetAttributes(args.Color))
                        {
                            // Looked up by file name, pixel size and colorize attributes; the
                            // attributes object is disposed right after.
                            bitmap = BitmapReplacementCache.GetReplacementBitmap(FileName, pixelBounds.Size, tdATr);
                        }

                        // A ready bitmap is drawn, and the colorize steps are skipped for this
                        // midpoint.
                        if (bitmap.IsCreated)
                        {
                            bitmap.DrawBitmap(g, pixelBounds);
                            continue;
                        }
                        else
                        {
                            // Switch to emulation context, so we can access some things directly
                            g = bitmap.BeginCreateBitmap(args.Graphics, pixelBounds);
                        }
                    }

                    using (TransparentImageDrawAttributesSrc tdATr = GetAttributes(args.Color))
                    {
                        bool isInCache;
                        // The cache is keyed with the drawing factory of g, which may now be the
                        // bitmap context; g must implement IHasDrawingFactory for this cast.
                        img = ColorizedImageCache.GetColorizedImage(FileName, tdATr, out isInCache, ((IHasDrawingFactory)g).DrawingFactory);

                        if (isInCache)
                        {
                            g.DrawImage(img, rcDest, rcSrc, GraphicsUnit.Pixel);
                        }
                        else
                        {
                            // Meine eigene (Emf) Zeichenroutine benutzen
                            bool mfProcessed = false;

                            // For an EMF with a translucent color in ReplaceOne or ColorizeArea,
                            // an EMF+ copy is used when one is available; mfProcessed then sends
                            // the draw past the next branch.
                            if (this.IsEmf() && tdATr.color.A < 255)
                            {
                                if (tdATr.colMode == ColorizeMode.ReplaceOne ||
                                    tdATr.colMode == ColorizeMode.ColorizeArea)
                                {
                                    IImage emf = GetAsEmfPlus;
                                    mfProcessed = emf != null;
                                    if (mfProcessed)
                                        img = emf;
                                }
                            }

                            // Reached when no EMF+ copy exists; the original EMF is drawn through
                            // the metafile routine with the attributes.
                            if (!mfProcessed && this.IsEmf() && (tdATr.color.A < 255) &&
                                (tdATr.colMode == ColorizeMode.ReplaceOne ||
                                 tdATr.colMode == ColorizeMode.ColorizeArea))
                            {
                                _ColorizedImage.DrawMetafile(g, img as IMetafile, rcDest, tdATr.ImageAttributes);
                            }
                            // Workaround, falls das Zeichnen des Metafiles schon einmal fehlgeschlagen ist
                            else if (EmfInError && IsMetafile())
                            {
                                _ColorizedImage.DrawMetafile(g, img as IMetafile, rcDest, tdATr.ImageAttributes);
                            }
                            else
                            {
                                // Errors are logged and not rethrown; EmfInError then routes later
                                // metafile draws of this instance to the branch above.
                                try
                                {
                                    _ColorizedImage.DrawImage(g, img, rcDest, tdATr.ImageAttributes);
                                }
                                catch (Exception e)
                                {
                                    EmfInError = true;
                                    TraceHelper.TraceError(e, true);
                                }
                            }
                        }
                    }

                    // Matches the BeginCreateBitmap above once drawing into the bitmap context is
                    // done; g is cleared so that context is not reused.
                    if (shouldConvert)
                    {
                        // Done drawing the bitmap. Switch back from context mode.
                        bitmap.EndCreateBitmap(args.Graphics, pixelBounds, true);
                        g = null;
                    }
                }
			}
		    return rcRet;
		}

		/// <summary>
		/// Creates new attributes on every call from the current ColorizeMode and key color;
		/// callers dispose them.
		/// </summary>
		private TransparentImageDrawAttributesSrc GetAttributes(Color c)
		{
			return new TransparentImageDrawAttributesSrc(c, ColorizeMode, TransparencyColor);
		}

		/// <summary>
		/// Valid only when a hard-coded output exists; otherwise it throws.
		/// </summary>
		private RectangleF DrawImagesHardcoded(TransparentImageDrawArgs args)
		{
			IHardcodedGraphicsOutput hgo = this.GetAsHardcodedGraphicsOutput();
			if (hgo == null)
			    throw new Exception("DrawImageHardcoded falsch aufgerufen");

			SizeF size = new SizeF(args.OutputSize.Width, args.OutputSize.Height);
			Matrix origMat = args.Graphics.Transform;

			// Fits the size to hgo.Ratio the same way TryDrawImageWithBrush does.
			if( args.AdaptOutputRatio )
			{
				if( size.Width / hgo.Ratio < size.Height)
				size.Height = size.Width / hgo.Ratio;
				else
				size.Width = size.Height *  hgo.Ratio;
			}
			
			RectangleF rcRet = RectangleF.Empty;
            int nCount = 0;
			// Counts the midpoints and unions their rectangles; OutputMidpoints is enumerated
			// again for drawing, so it must yield the same points each time.
			foreach (PointF ptMid in args.OutputMidpoints)
			{
				RectangleF rcDest = new RectangleF(ptMid.X - size.Width/2, ptMid.Y - size.Height/2, size.Width, size.Height);
			    rcRet = rcRet.IsEmpty ? rcDest : RectangleF.Union(rcRet, rcDest);
                nCount++;
			}
		
            if (nCount == 0)
                return RectangleF.Empty;

		    Pen pen;
			// The static pen and brush are shared, so width and colors are reset on every call.
			// NoColorize gives a white fill with black outline, ColorizeArea gives fill and
			// outline in the drawing color, and other modes give a colored fill with black
			// outline.
			s_hardcodedImgPen.Width = 0;
			if (this.ColorizeMode == ColorizeMode.NoColorize)
			{
				s_hardcodedImgBrush.Color = Color.White;
				s_hardcodedImgPen.Color = Color.Black;
			}
			else if (this.ColorizeMode == ColorizeMode.ColorizeArea)
			{
				s_hardcodedImgBrush.Color = args.Color;
				s_hardcodedImgPen.Color = args.Color;
			}
			else
			{
				s_hardcodedImgBrush.Color = args.Color;
				s_hardcodedImgPen.Color = Color.Black;
			}

			s_hardcodedImgPen.Alignment = s_hardcodedImgPen.Width == 0 ? PenAlignment.Center : PenAlignment.Inset;
			pen = s_hardcodedImgPen;

			// A LineStyle overrides the outline color and sets a width that ignores zoom but
			// scales with device DPI against LineStyleDpI. Example: width 2, horizontal scale
			// element 4, DpiX 192 and LineStyleDpI 96 give 2 * 0.25 * 2 = 1.
			if (LineStyle != null)
			{
				s_hardcodedImgPen.Color = LineStyle.Color;
				float scale = 1 / args.Graphics.Transform.Elements[0];
			    float dpiScale = args.Graphics.DpiX / LineStyleDpI;
                s_hardcodedImgPen.Width = (LineStyle.Width) * scale * dpiScale;
            }

		    // A single midpoint uses Draw; several midpoints use DrawMultiple.
		    if (nCount == 1)
		       hgo.Draw(args.Graphics, size, args.OutputMidpoints.First(),s_hardcodedImgBrush, pen);
            else
                hgo.DrawMultiple(args.Graphics, size, args.OutputMidpoints, s_hardcodedImgBrush, pen);
            return rcRet;
        }
	
	}

	
}
