/*
 * Static helpers for bitmaps and images. Most methods ask an IDrawingFactory for a new bitmap and
 * draw the source into it through an IGraphics, often with an ImageAttributes colour matrix or
 * remap table. They then return that new bitmap, and the caller owns it. A few methods work
 * differently: TranslateContent, RotateContent and DrawBorder change the passed bitmap in place,
 * and Draw4PtRefBitmap draws onto a given IGraphics. Draw4PtRefBitmap first checks its input with
 * CanDraw4PtRefBitmap, then normalises it with ChangePixelFormat and GetReducedCorners before
 * handing it to FreeTransform. GetPseudoTransparentBitmap builds its overlay from GetPercentBrush.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using System;
using System.Linq;
using BriveVik.Common.Graphics.Transformation;

namespace BriveVik.Common.Graphics.BitmapHelper
{
    using Brushes = BriveVik.Drawing.Brushes;
    public static class BitmapHelper
    {
        /// <summary>
        /// The two colours of the background GetLargerIcon puts behind an enlarged small icon
        /// (shared with BriveVik.Drawing.Extensions).
        /// </summary>
        public static Color EnlargedBitmapColor1
        {
            get { return BriveVik.Drawing.Extensions.EnlargedBitmapColor1; }
            // Setting writes through to the static value in BriveVik.Drawing.Extensions, so the
            // change holds process-wide for every other user of that class, not just for this
            // helper.
            set { BriveVik.Drawing.Extensions.EnlargedBitmapColor1 = value; }
        }

        public static Color EnlargedBitmapColor2
        {
            get { return BriveVik.Drawing.Extensions.EnlargedBitmapColor2; }
            set { BriveVik.Drawing.Extensions.EnlargedBitmapColor2 = value; }
        }

        public static IMetafile CreateFromBuffer(Byte[] bt, IDrawingFactory fact)
        {
            // MemoryStream(byte[]) wraps the array without copying it, so the metafile is read
            // straight from the caller's buffer.
            System.IO.MemoryStream ms = new System.IO.MemoryStream(bt);
            return fact.CreateMetafile(ms);
        }


        /// <summary>
        /// Draws the whole image stretched into the target size, leaving a margin of nRand pixels
        /// on every side; for a 32x32 size with nRand 2 the image fills 28x28 at (2,2). The margin
        /// keeps whatever the new bitmap starts with.
        /// </summary>
        public static IBitmap ToBitmap(Size s, IImage imgSrc, int nRand, IDrawingFactory fact)
        {
            IBitmap bmpImage;

            bmpImage = fact.CreateBitmap(s.Width, s.Height);
            using (IGraphics _G = fact.CreateGraphics(bmpImage))
            {
                _G.InterpolationMode = InterpolationMode.HighQualityBicubic;
                _G.SmoothingMode = SmoothingMode.HighQuality;
                _G.CompositingQuality = CompositingQuality.HighQuality;
                _G.DrawImage(imgSrc, new Rectangle(nRand, nRand, s.Width - (2 * nRand), s.Height - (2 * nRand)));
            }

            return bmpImage;
        }

        /// <summary>
        /// Works in two passes: first a 1:1 copy of the source into bmpTemp with the colour remap
        /// applied, then a scaled draw of bmpTemp into the margin-inset target. Remapping at source
        /// resolution matters, because scaling blends neighbouring pixels, and blended colours
        /// would no longer match the exact OldColor entries of the table.
        /// </summary>
        public static IBitmap ToBitmap(Size s, IBitmap bmpSrc, int nRand, BriveVik.Drawing.Imaging.ColorMap[] replacements, IDrawingFactory fact)
        {
            IBitmap bmpImage;
            IBitmap bmpTemp;

            bmpImage = fact.CreateBitmap(s.Width, s.Height);
            bmpTemp = fact.CreateBitmap(bmpSrc.Width, bmpSrc.Height);
            using (IGraphics _G = fact.CreateGraphics(bmpImage))
            {
                using (IGraphics _GTemp = fact.CreateGraphics(bmpTemp))
                {
                    _GTemp.SmoothingMode = SmoothingMode.None;
                    _G.SmoothingMode = SmoothingMode.AntiAlias;
                    _G.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    using (ImageAttributes ia = new ImageAttributes())
                    {
                        if (replacements != null)
                        {
                            ia.SetRemapTable(replacements);
                        }
                        // Three points mapping onto the source's own corners give an identity
                        // placement, which is the DrawImage overload that accepts ImageAttributes.
                        PointF[] ptf = new PointF[3];
                        ptf[0] = new PointF(0, 0); //upper-left
                        ptf[1] = new PointF(bmpSrc.Width, 0); //upper-right
                        ptf[2] = new PointF(0, bmpSrc.Height); //lower-left

                        _GTemp.DrawImage(bmpSrc, ptf, new Rectangle(0, 0, bmpSrc.Width, bmpSrc.Height), GraphicsUnit.Pixel, ia);
                    }
                }
                _G.DrawImage(bmpTemp, new Rectangle(nRand, nRand, s.Width - (2 * nRand), s.Height - (2 * nRand)));
            }
            // Only the temporary copy is released; bmpSrc stays with the caller.
            bmpTemp.Dispose();
            return bmpImage;
        }

        /// <summary>
        /// Null in gives null out. Otherwise the HICON from GetHicon is wrapped in an icon from the
        /// bitmap's own factory, and the autodisposeHandle flag is passed on to that icon.
        /// </summary>
        public static IIcon ToIcon(IBitmap bmp, bool autodisposeHandle = true)
        {
            if (bmp == null)
            {
                return null;
            }
            IntPtr ip = bmp.GetHicon();
            IIcon icon = bmp.DrawingFactory.CreateIcon(ip);
            icon.AutodisposeHandle = autodisposeHandle;

            return icon;
        }

        public static void DrawBorder(IBitmap bmp, float width, Color c, IDrawingFactory fact)
        {
            // The graphics object is not disposed if DrawRectangle throws.
            IGraphics g = fact.CreateGraphics(bmp);
            // Width-1 and Height-1 put the right and bottom edges on the last pixel column and
            // row, because DrawRectangle covers one pixel more than the rectangle's size.
            Rectangle rect = new Rectangle(0, 0, bmp.Width - 1, bmp.Height - 1);
            using (Pen pen = new Pen(c, width))
            {
                g.DrawRectangle(pen, rect);
            }
            g.Dispose();
        }

        /// <summary>
        /// Fits the image into the thumbnail while keeping its aspect ratio, centred on a
        /// transparent background.
        /// </summary>
        public static IImage GetThumbnail(this IImage imgSrc, Drawing.Size thumbSize, IDrawingFactory fact)
        {
            if (imgSrc == null)
            {
                return null;
            }

            // The target is one pixel smaller than asked in each direction, with 1 as the floor.
            // Example: a 100x100 request with a 200x400 source gives ratio 0.5 and the portrait
            // branch, so height 99, width floor(49.5)=49, drawn at x 25, y 0 in a 99x99 bitmap.
            thumbSize.Width--;
            thumbSize.Height--;
            thumbSize.Width = Math.Max(thumbSize.Width, 1); //No 0-size Bitmaps!
            thumbSize.Height = Math.Max(thumbSize.Height, 1); //No 0-size Bitmaps!

            // Width divided by height: below 1 means portrait, so the height is fixed and the
            // width follows; otherwise the width is fixed.
            double edHoehe = ((double)imgSrc.Width) / ((double)imgSrc.Height);

            int width;
            int height;

            if (edHoehe < 1) //hochkant
            {
                //Breite passt sich an
                height = thumbSize.Height;
                width = (int)Math.Floor(height * edHoehe);
            }
            else //quer oder quadrat
            {
                width = thumbSize.Width;
                height = (int)Math.Floor(width / edHoehe);
            }

            IBitmap bmpThumb = fact.CreateBitmap(thumbSize.Width, thumbSize.Height, BriveVik.Drawing.Imaging.PixelFormat.Format32bppArgb);

            using (IGraphics g = fact.CreateGraphics(bmpThumb))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.Clear(BriveVik.Drawing.Color.Transparent);


                g.DrawImage(imgSrc, (bmpThumb.Width / 2f) - (width / 2f), (bmpThumb.Height / 2f) - (height / 2f), width, height);
            }

            bmpThumb.MakeTransparent();
            return bmpThumb;
        }

        /// <summary>
        /// Picks the image with the smallest sum of width and height differences to s. Because the
        /// test is &lt;=, a tie goes to the later image. An empty list returns null.
        /// </summary>
        public static IImage GetMostFittingImage(Drawing.Size s, params IImage[] imgs)
        {
            IImage bestFit = null;
            int xDiff = int.MaxValue;

            foreach (IImage i in imgs)
            {
                int lXDiff = Math.Abs(i.Width - s.Width) + Math.Abs(i.Height - s.Height);

                if (lXDiff <= xDiff)
                {
                    bestFit = i;
                    xDiff = lXDiff;
                }
            }

            return bestFit;
        }

        /// <summary>
        /// Maps a percentage to a fill. Below 5 it returns the shared Brushes.Transparent, which
        /// callers must not dispose. Above 95 it returns a solid brush. Anything in between gets a
        /// hatch in ten-point bands, so 30 gives Percent30 and 90 gives Percent90. Every brush
        /// except the transparent one is new and belongs to the caller.
        /// </summary>
        public static Brush GetPercentBrush(float percent, Color c)
        {
            if (percent < 5)
            { return Brushes.Transparent; }
            if (percent > 95)
            {
                return new SolidBrush(c);
            }

            HatchStyle hs = HatchStyle.Percent10;

            if (percent < 15)
            {
                hs = HatchStyle.Percent10;
            }
            else if (percent < 25)
            {
                hs = HatchStyle.Percent20;
            }
            else if (percent < 35)
            {
                hs = HatchStyle.Percent30;
            }
            else if (percent < 45)
            {
                hs = HatchStyle.Percent40;
            }
            else if (percent < 55)
            {
                hs = HatchStyle.Percent50;
            }
            else if (percent < 65)
            {
                hs = HatchStyle.Percent60;
            }
            else if (percent < 75)
            {
                hs = HatchStyle.Percent70;
            }
            else if (percent < 85)
            {
                hs = HatchStyle.Percent80;
            }
            else
            {
                hs = HatchStyle.Percent90;
            }

            return new HatchBrush(hs, c, Color.Transparent);
        }

        /// <summary>
        /// Erstellt aus einem Bild mit bedecktem Hintergrund ein 
        /// Bild mit transparentem Hintergrund. Percent gibt den
        /// Transparenzgrad an.
        /// </summary>
        public static IBitmap GetPseudoTransparentBitmap(IBitmap bmp, float percent, IDrawingFactory fact)
        {
            // The copy is painted over with a hatch in colour (1,1,1), and that colour is then
            // made transparent. The hatch dots therefore become holes, letting a percentage of the
            // pixels show through. Any pixel of the original that already had exactly that colour
            // turns transparent as well.
            IBitmap bmpIsolated = fact.CreateBitmap(bmp);

            IGraphics g = fact.CreateGraphics(bmpIsolated);

            Color ReplacementTransColor = Color.FromArgb(255, 1, 1, 1);

            g.SmoothingMode = SmoothingMode.None;
            Brush brush = GetPercentBrush(percent, ReplacementTransColor);
            g.FillRectangleInt(brush, 0, 0, bmpIsolated.Width, bmpIsolated.Height);
            // The transparent brush is a shared static instance and is skipped here; only brushes
            // this method created are disposed.
            if (!ReferenceEquals(brush, Brushes.Transparent))
            {
                brush.Dispose();
            }
            g.Dispose();

            bmpIsolated.MakeTransparent(ReplacementTransColor);
            return bmpIsolated;
        }

        public static IBitmap ToGreyscaleBitmap(IBitmap original, IDrawingFactory fact)
        {
            IBitmap bmpIsolated = fact.CreateBitmap(original.Width, original.Height);
            using (IGraphics g = fact.CreateGraphics(bmpIsolated))
            {
                // Each row holds one input channel's share of every output channel. All three
                // outputs get 0.3R+0.59G+0.11B, and alpha passes unchanged; pure red (255,0,0)
                // becomes about (76,76,76).
                BriveVik.Drawing.Imaging.ColorMatrix colorMatrix = new BriveVik.Drawing.Imaging.ColorMatrix(
                        new float[][]{
                            new float[]{.3f, .3f, .3f, 0, 0},
                            new float[]{.59f, .59f, .59f, 0, 0},
                            new float[]{.11f, .11f, .11f, 0, 0},
                            new float[]{0, 0, 0, 1, 0},
                            new float[]{0, 0, 0, 0, 1} });

                using (ImageAttributes ia = new ImageAttributes())
                {
                    ia.SetColorMatrix(colorMatrix);
                    g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, ia); 
                }
            }
            return bmpIsolated;
        }

        /// <summary>
        /// Only pixels that exactly equal cOld change; the ColorAdjustType.Bitmap category is the
        /// one that applies to this bitmap draw.
        /// </summary>
        public static IBitmap ReplaceColor(IBitmap original, Color cOld, Color cNew, IDrawingFactory fact)
        {
            ColorMap cm = new ColorMap();
            cm.OldColor = cOld;
            cm.NewColor = cNew;

            IBitmap imgChanged = fact.CreateBitmap(original.Width, original.Height);
            using (IGraphics g = fact.CreateGraphics(imgChanged))
            {
                using (ImageAttributes ia = new ImageAttributes())
                {
                    ia.SetRemapTable(new ColorMap[] { cm }, ColorAdjustType.Bitmap);
                    g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, ia);
                }
            }
            return imgChanged;
        }

        public static IBitmap Colorize(IBitmap original, Color color, IDrawingFactory fact)
        {
            // Each channel becomes 60% of the pixel plus 40% of the tint; row 4 holds the added
            // constant in 0..1 units. With a red tint, white (255,255,255) becomes (255,153,153),
            // and alpha is kept.
            ColorMatrix cm = new ColorMatrix();
            cm.Matrix00 = 0.6f;
            cm.Matrix11 = 0.6f;
            cm.Matrix22 = 0.6f;
            cm.Matrix33 = 1f;
            cm.Matrix44 = 1f;
            cm.Matrix40 = (float)(color.R / 255f) * 0.4f;
            cm.Matrix41 = (float)(color.G / 255f) * 0.4f;
            cm.Matrix42 = (float)(color.B / 255f) * 0.4f;

            IBitmap imgChanged = fact.CreateBitmap(original.Width, original.Height);
            using (IGraphics g = fact.CreateGraphics(imgChanged))
            {
                using (ImageAttributes ia = new ImageAttributes())
                {
                    ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Default);
                    g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, ia);
                }
            }
            return imgChanged;
        }

        public static IBitmap Colorize2(IBitmap original, Color colorFrom, Color colorTo, IDrawingFactory fact)
        {
            ColorMatrix cm = new ColorMatrix();
            // Scales each channel by the ratio colorTo/colorFrom, so pixels of colorFrom come out
            // as colorTo. For example, from (200,100,50) to (100,100,100) halves red, keeps green
            // and doubles blue, with results capped at full intensity.
            cm.Matrix00 = (float)colorTo.R / (float)colorFrom.R;
            cm.Matrix11 = (float)colorTo.G / (float)colorFrom.G;
            cm.Matrix22 = (float)colorTo.B / (float)colorFrom.B;
            cm.Matrix33 = 1f;
            cm.Matrix44 = 1f;

            IBitmap imgChanged = fact.CreateBitmap(original.Width, original.Height);
            using (IGraphics g = fact.CreateGraphics(imgChanged))
            {
                using (ImageAttributes ia = new ImageAttributes())
                {
                    ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Default);
                    g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, ia);
                }
            }
            return imgChanged;
        }

        public static IBitmap InvertColors(IBitmap source, IDrawingFactory fact)
        {
            IBitmap invertedImage = fact.CreateBitmap(source.Width, source.Height);
            IGraphics g = fact.CreateGraphics(invertedImage);
            // The -1 diagonal with the 1s in the translation row gives 1 minus each value per
            // colour channel, so (255,0,100) becomes (0,255,155) while alpha stays the same.
            BriveVik.Drawing.Imaging.ColorMatrix colorMatrix = new BriveVik.Drawing.Imaging.ColorMatrix(
                    new float[][]{
                        new float[]{-1,  0,  0, 0, 0},
                        new float[]{ 0, -1,  0, 0, 0},
                        new float[]{ 0,  0, -1, 0, 0},
                        new float[]{ 0,  0,  0, 1, 0},
                        new float[]{ 1,  1,  1, 0, 1} });

            ImageAttributes ia = new ImageAttributes();
            ia.SetColorMatrix(colorMatrix);
            g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, ia);
            g.Dispose();
            ia.Dispose();
            return invertedImage;
        }

        /// <summary>
        /// Sagt aus, ob eine 4-Punkt-Bitmap gezeichnet werden kann.
        /// </summary>
        public static bool CanDraw4PtRefBitmap(IBitmap bmp)
        {
            // Null is the only input this check turns down; any non-null bitmap passes.
            if (bmp == null)
            {
                return false;//Dann kann er eh nix zeichen.
            }

            return true;
        }

        /// <summary>
        /// Leaves the corners as they are when FreeTransform's output area is below maxArea.
        /// Otherwise each coordinate is multiplied by maxArea/area and truncated; an area of
        /// 18,000,000 against 9,000,000 gives scale 0.5, so every X and Y is halved.
        /// </summary>
        private static PointF[] GetReducedCorners(int maxArea, PointF[] corners)
        {
            BriveVik.Common.Graphics.FourPointReferenceDrawing.Filters.FreeTransform ff = new BriveVik.Common.Graphics.FourPointReferenceDrawing.Filters.FreeTransform();
            ff.FourCorners = corners;
            int area = ff.ImageWidth * ff.ImageHeight;
            if (area < maxArea)
            { return corners; }
            float scale = maxArea / (float)area;

            // Cloning keeps the caller's corner array unchanged, because PointF is a value type
            // and the loop writes into the copy.
            PointF[] p = (PointF[])corners.Clone();
            for (int i = 0; i < corners.Length; i++)
            {
                p[i].X = (int)(p[i].X * scale);
                p[i].Y = (int)(p[i].Y * scale);
            }
            return p;
        }

		/// <summary>
        /// Zeichnet die übergebene Bitmap an den übergebenen 4 Punkten
        /// <para>a--b</para>
        /// <para>|  |</para>
        /// <para>c--d</para>
        /// </summary>
		/// <param name="g">The g.</param>
        /// <param name="bmp">Bitmap to draw</param>
        /// <param name="corners">Area to draw at</param>
        /// <param name="attribs">Optional attribs</param>
        public static void Draw4PtRefBitmap(this IGraphics g, IBitmap bmp, PointF[] corners, ImageAttributes attribs)
		{
			if (!CanDraw4PtRefBitmap(bmp))
			{
				throw new ArgumentException("Param bmp: CanDraw4PtRefBitmap(bmp)==false", nameof(bmp));
			}

			// Only a converted copy belongs to this method, and it is disposed on both return
			// paths. The caller's bitmap is never disposed, because bmp is only a local that gets
			// reassigned.
			bool ownsBmp = false;
			if (bmp.PixelFormat != BriveVik.Drawing.Imaging.PixelFormat.Format32bppArgb)
			{
                bmp = bmp.ChangePixelFormat(BriveVik.Drawing.Imaging.PixelFormat.Format32bppArgb, g.DrawingFactory);
                ownsBmp = true;
			}

			#region Neue Methode (nachdem GDI im GDI+ Zeichenmodus hakte)

            BriveVik.Common.Graphics.FourPointReferenceDrawing.Filters.FreeTransform ff = new BriveVik.Common.Graphics.FourPointReferenceDrawing.Filters.FreeTransform();
            // FreeTransform works on the reduced corners, capped at 9,000,000 pixels of output;
            // the later draw stretches its result back to the full corner box.
            PointF[] reducedCorners = GetReducedCorners(9000000, corners);
            ff.FourCorners = reducedCorners;
            // Bilinear sampling is chosen for every interpolation mode except NearestNeighbor, Low
            // and Default.
            ff.IsBilinearInterpolation = (g.InterpolationMode != InterpolationMode.NearestNeighbor && g.InterpolationMode != InterpolationMode.Low && g.InterpolationMode != InterpolationMode.Default);
            
            ff.Bitmap = bmp;
            // The value read back from ff.Bitmap is what gets drawn. If it is null, nothing is
            // drawn and only the owned copy is released.
            IBitmap im = ff.Bitmap;
            if (im == null)
            {
                if (ownsBmp)
                { bmp.Dispose(); }
                return;
            }
            
            // The box is built from the full, unreduced corners and then widened twice, by 0.5 and
            // 0.3. The three points are its upper-left, upper-right and lower-left, so the whole
            // transformed image is stretched across that box.
            RectangleF rBigForCorners = RectangleF.EmptyGstv;
            rBigForCorners.Insert(corners);
            rBigForCorners.Inflate(0.5f, 0.5f);
            rBigForCorners.Inflate(0.3f, 0.3f);

            PointF[] ptfBigRect = new PointF[] { new PointF(rBigForCorners.Left, rBigForCorners.Top),
                                                    new PointF(rBigForCorners.Right, rBigForCorners.Top),
                                                    new PointF(rBigForCorners.Left, rBigForCorners.Bottom) };

            RectangleF rBigRect = new RectangleF(0, 0, im.Width, im.Height);
            g.DrawImage(im, ptfBigRect, rBigRect, GraphicsUnit.Pixel, attribs);
            if (ownsBmp)
            { bmp.Dispose(); }
            #endregion
		}
		
		/// <summary>
		/// Makes a same-size copy in the requested pixel format by drawing pixel for pixel; the
		/// source is left as it is, and the caller owns the new bitmap.
		/// </summary>
		public static IBitmap ChangePixelFormat(this IBitmap bmp, BriveVik.Drawing.Imaging.PixelFormat pixelFormat, IDrawingFactory fact)
		{
			var rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
			
			IBitmap bmpNew = fact.CreateBitmap(bmp.Width, bmp.Height, pixelFormat);
			using (var g = fact.CreateGraphics(bmpNew))
			{				
				g.DrawImage(bmp, rect, rect, GraphicsUnit.Pixel);
			}
			return bmpNew;
		}
		


        public static void TranslateContent(this IBitmap bmp, float dx, float dy, Color clrBackground, IDrawingFactory fact)
        {
            // Drawing needs a snapshot, because bmp is both the source and the target. After
            // clearing, the copy is drawn offset by dx and dy, so with dx 10 the left ten columns
            // show clrBackground and the right ten columns of content are lost.
            IBitmap bmpKopie = (IBitmap)bmp.Clone();
            
            using (IGraphics g = fact.CreateGraphics(bmp))
            {
                g.Clear(clrBackground);
                g.DrawImage(bmpKopie, new PointF(dx, dy));
            }
            bmpKopie.Dispose();
        }

        public static void RotateContent(this IBitmap bmp, float winkel, IDrawingFactory fact)
        {
            
            // Works like TranslateContent but turns the content about the bitmap centre. Areas the
            // rotation leaves uncovered become transparent, and content that rotates past the
            // edges is cut off.
            IBitmap bmpKopie = (IBitmap)bmp.Clone();
            
            using (IGraphics g = fact.CreateGraphics(bmp))
            {
                g.Clear(Color.Transparent);

                Rotation rr = new Rotation(winkel);
                // StartRotation and EndRotation wrap only the single DrawImage call, so the
                // rotation applies to that draw alone.
                rr.StartRotation(g, new PointF(bmp.Width / 2f, bmp.Height / 2f));
                g.DrawImage(bmpKopie, new PointF(0, 0));
                rr.EndRotation(g);
            }
            bmpKopie.Dispose();
            
        }

        public enum ContainsColorResults
        {
            No, Yes, DontKnow
        }
    }
}
