/*
 * Draws the same scenes through the GDI+ and Skia drawing factories and checks the resulting
 * pixels, text sizes, region bounds and saved image formats. BackEnds feeds a back-end name to
 * each theory, and Factory turns that name into the matching factory. InkWidth and InkHeight
 * measure rendered text by scanning a bitmap for dark pixels. One test replaces the static
 * SkiaFactory.MeasureString delegate and puts the previous one back in a finally block, so other
 * Skia tests keep the original measurement.
 */
using System.Collections.Generic;
using System.IO;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Optimization;
using BriveVik.Drawing.Skia;
using BriveVik.Drawing.Winforms;
using Xunit;

namespace Easymap.Tests.Drawing
{
    public class DrawingBackEndTests
    {
        /// <summary>
        /// Each row is one argument list, so every theory using this member runs once for GDI+ and
        /// once for Skia.
        /// </summary>
        public static IEnumerable<object[]> BackEnds()
        {
            yield return new object[] { "GDI+" };
            yield return new object[] { "Skia" };
        }

        private static IDrawingFactory Factory(string backEnd)
        {
            // Any name other than "Skia" selects the Winforms factory, which is how "GDI+" is
            // mapped.
            return backEnd == "Skia" ? (IDrawingFactory)SkiaFactory.Default : WinformsFactory.Default;
        }

        [Fact]
        public void AnImageDrawnAfterThePaintBufferIsCopiedLeavesTheRestOfTheCopy()
        {
            // The map view copies its paint buffer into the selection buffer and draws the selection handles over it.
            var buffer = new BriveVik.GDI.Interop.HybridBitmap(40, 40);
            using (System.Drawing.Graphics bg = buffer.GetGraphics())
                bg.Clear(System.Drawing.Color.White);
            using (var target = new System.Drawing.Bitmap(40, 40))
            using (var handle = new System.Drawing.Bitmap(4, 4))
            {
                using (var g = System.Drawing.Graphics.FromImage(target))
                {
                    // The whole 40 by 40 buffer is copied to the target first. The 4 by 4 handle
                    // drawn next covers only the corner pixels 0 to 3, so pixel (20,20) must still
                    // show the copied white.
                    buffer.BitBlt(g, new System.Drawing.Rectangle(0, 0, 40, 40), 0, 0);
                    g.DrawImage(handle, 0, 0);
                }
                Assert.Equal(System.Drawing.Color.White.ToArgb(), target.GetPixel(20, 20).ToArgb());
            }
        }

        [Theory]
        [MemberData(nameof(BackEnds))]
        public void SceneIsDrawnIntoTheBitmap(string backEnd)
        {
            IDrawingFactory factory = Factory(backEnd);
            IBitmap bitmap = factory.CreateBitmap(100, 100);
            using (IGraphics g = factory.CreateGraphics(bitmap))
            {
                g.Clear(Color.White);
                // At y = 20 the triangle's edges run from x = 15 to x = 45, so the checked pixel
                // (30,20) lies inside it.
                g.FillPolygon(new SolidBrush(Color.Red), new[] { new PointF(10, 10), new PointF(50, 10), new PointF(30, 50) }, FillMode.Alternate);
                // A 4 pixel pen centred on y = 80 covers about rows 78 to 82, which includes the
                // checked pixel (50,80). Pixel (90,95) is clear of every shape.
                g.DrawLine(new Pen(Color.Blue, 4), 0, 80, 100, 80);
                g.DrawString("X", new Font("DejaVu Sans", 24), new SolidBrush(Color.Black), 60, 10, StringFormat.GenericDefault);
            }

            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(30, 20).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(50, 80).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(90, 95).ToArgb());
            // The searched block, x 60 to 99 and y 10 to 49, contains neither the red triangle nor
            // the blue line. White sums to 765, so any pixel summing below 300 must be text ink,
            // including dark anti-aliased edges.
            bool textDrawn = false;
            for (int x = 60; x < 100 && !textDrawn; x++)
                for (int y = 10; y < 50 && !textDrawn; y++)
                    { Color c = bitmap.GetPixel(x, y); textDrawn = c.R + c.G + c.B < 300; }
            Assert.True(textDrawn);
        }
    
        [Theory]
        [MemberData(nameof(BackEnds))]
        public void TextIsMeasuredByLengthAndSize(string backEnd)
        {
            IDrawingFactory factory = Factory(backEnd);
            IBitmap bitmap = factory.CreateBitmap(10, 10);
            using (IGraphics g = factory.CreateGraphics(bitmap))
            {
                SizeF one = g.MeasureString("W", new Font("DejaVu Sans", 12));
                SizeF three = g.MeasureString("WWW", new Font("DejaVu Sans", 12));
                SizeF large = g.MeasureString("W", new Font("DejaVu Sans", 24));

                // The factor 2 rather than 3 leaves room for any fixed margin the measurement
                // adds, while still requiring the width to grow with the string's length.
                Assert.True(three.Width > 2 * one.Width);
                Assert.True(large.Height > 1.5f * one.Height);
            }
        }

        [Theory]
        [MemberData(nameof(BackEnds))]
        public void TextThroughOptimizedGraphicsHasThePlainSize(string backEnd)
        {
            IDrawingFactory factory = Factory(backEnd);
            IBitmap bitmap = factory.CreateBitmap(200, 100);
            var font = new Font("DejaVu Sans", 24);
            using (IGraphics g = factory.CreateGraphics(bitmap))
            {
                // Pixel units make the x positions 10 and 110 plain pixel columns, so each letter
                // falls in its own 100-column strip for InkHeight.
                g.PageUnit = GraphicsUnit.Pixel;
                g.Clear(Color.White);
                g.DrawString("H", font, Brushes.Black, 10, 10, StringFormat.GenericDefault);
                // The wrapper draws onto the same g, so any difference in ink height comes from
                // OptimizedGraphics alone.
                using (var og = new OptimizedGraphics(g))
                    og.DrawString("H", font, Brushes.Black, 110, 10, StringFormat.GenericDefault);
            }

            // A tolerance of one pixel allows for rounding between the two drawing paths.
            Assert.InRange(InkHeight(bitmap, 100) - InkHeight(bitmap, 0), -1, 1);
        }

        [Fact]
        public void TextInPointsKeepsItsSizeOnPaperAtAnyResolution()
        {
            // An export's bitmap at 72, 96 and 300 dpi: a text of 18 pt is 18/72 inch high on paper whatever the resolution.
            var heights = new Dictionary<float, int>();
            foreach (float dpi in new[] { 72f, 96f, 300f })
            {
                IBitmap bitmap = WinformsFactory.Default.CreateBitmap(100, 100);
                // The resolution is set before the graphics object is created, so drawing uses
                // that dpi.
                bitmap.SetResolution(dpi, dpi);
                using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    g.Clear(Color.White);
                    // The unit is given explicitly as points. At 72, 96 and 300 dpi, 18 pt is 18,
                    // 24 and 75 pixels.
                    g.DrawString("H", new Font("DejaVu Sans", 18, FontStyle.Regular, GraphicsUnit.Point), Brushes.Black, 0, 0, StringFormat.GenericDefault);
                }
                heights[dpi] = InkHeight(bitmap, 0);
            }

            // Worked example: if the H is h pixels high at 96 dpi, it is about 0.75h at 72 dpi,
            // and scaling by 96/72 brings it back to h. The ±2 pixels absorb rounding.
            Assert.InRange(heights[72] * 96f / 72, heights[96] - 2, heights[96] + 2);
            // At 300 dpi the ink is about 3.125h pixels high, and scaling by 96/300 brings it back
            // to about h.
            Assert.InRange(heights[300] * 96f / 300, heights[96] - 2, heights[96] + 2);
        }

        [Fact]
        public void FontMetricsOfAFontInPointsAgreeBetweenBackEnds()
        {
            // Metrics are in the font's own unit: a 12 pt font's line spacing is the same on either back end.
            var font = new Font("DejaVu Sans", 12);
            // The same Font object is asked for metrics through each factory, so only the back end
            // differs.
            float gdi = font.GetMetrics(WinformsFactory.Default).LineSpacing;
            float skia = font.GetMetrics(SkiaFactory.Default).LineSpacing;

            // Line spacings within half a unit count as the same.
            Assert.InRange(gdi, skia - 0.5f, skia + 0.5f);
        }

        [Theory]
        [MemberData(nameof(BackEnds))]
        public void APolygonWithAHoleFilledThroughOptimizedGraphicsKeepsTheHole(string backEnd)
        {
            // An outer and an inner ring running the same way, filled with the default Alternate mode: the inner ring is a hole.
            IDrawingFactory factory = Factory(backEnd);
            IBitmap bitmap = factory.CreateBitmap(100, 100);
            // Both squares sit in one point list. The link from (10,10) to (30,30) is traversed
            // once in each direction, since it is also the closing edge, so under even-odd filling
            // it adds no crossings.
            var ring = new[]
            {
                new PointF(10, 10), new PointF(90, 10), new PointF(90, 90), new PointF(10, 90), new PointF(10, 10),
                new PointF(30, 30), new PointF(70, 30), new PointF(70, 70), new PointF(30, 70), new PointF(30, 30)
            };
            using (IGraphics g = factory.CreateGraphics(bitmap))
            {
                g.Clear(Color.White);
                using (var og = new OptimizedGraphics(g))
                    og.FillPolygon(new SolidBrush(Color.Red), ring, FillMode.Alternate);
            }

            // (20,50) lies inside the outer square only, one crossing, so it is filled. (50,50)
            // lies inside both squares, two crossings, so it stays white.
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(20, 50).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
        }

        [Fact]
        public void TheKeyColourOfABitmapDrawingIsLeftOutWhenItsPaintAttributesRemapItToTransparent()
        {
            // A rich text element with a see-through background fills its bitmap with a key colour and remaps that colour to transparent.
            IBitmap target = WinformsFactory.Default.CreateBitmap(40, 40);
            using (IGraphics g = WinformsFactory.Default.CreateGraphics(target))
            {
                // The red background is what should show through wherever the key colour is left
                // out.
                g.Clear(Color.Red);
                var bd = new BriveVik.Common.Graphics.BitmapDrawing();
                // Begin returns a graphics for the 40 by 40 area, and clearing it to Lime makes
                // every pixel the key colour.
                bd.Begin(g, new RectangleF(0, 0, 40, 40)).Clear(Color.Lime);
                var attributes = new BriveVik.Drawing.Imaging.ImageAttributes();
                attributes.SetRemapTable(new[] { new BriveVik.Drawing.Imaging.ColorMap { OldColor = Color.Lime, NewColor = Color.Transparent } });
                // The attributes are assigned before End, since the check after End expects the
                // remap to have applied.
                bd.BitmapPaintAttributes = attributes;
                bd.End();
            }

            Assert.Equal(Color.Red.ToArgb(), target.GetPixel(20, 20).ToArgb());
        }

        [Fact]
        public void AGradientWithThreeInterpolationColoursFillsOnSkia()
        {
            // A two-colour gradient brush given three interpolation colours, as a decoded metafile sets them.
            IBitmap bitmap = SkiaFactory.Default.CreateBitmap(100, 100);
            var brush = new LinearGradientBrush(new RectangleF(0, 0, 100, 100), Color.Red, Color.Blue, 90f);
            // Three colours at positions 0, 0.5 and 1 put lime in the middle of the two-colour
            // brush.
            brush.InterpolationColors = new ColorBlend(3) { Colors = new[] { Color.Red, Color.Lime, Color.Blue }, Positions = new[] { 0f, 0.5f, 1f } };
            using (IGraphics g = SkiaFactory.Default.CreateGraphics(bitmap))
            {
                g.Clear(Color.White);
                g.FillRectangle(brush, 0, 0, 100, 100);
            }

            // The check only requires the centre to differ from the white clear colour, meaning
            // the fill was drawn at all.
            Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
        }

        [Fact]
        public void ARegionRotatedAndThenMovedLiesWhereItWasMovedTo()
        {
            // A 10 by 10 square turned by 90 degrees lies left of the origin; moved 50 to the right it spans 40 to 50.
            IRegion region = SkiaFactory.Default.CreateRegion(new RectangleF(0, 0, 10, 10));
            var rotate = new Matrix();
            rotate.Rotate(90f);
            var move = new Matrix();
            move.Translate(50f, 0f);
            // Rotating by 90 degrees maps (x,y) to (−y,x), so the square spans x −10 to 0. The
            // later move by 50 then gives x 40 to 50 and y 0 to 10.
            region.Transform(rotate);
            region.Transform(move);

            RectangleF bounds = region.GetBounds(null);

            // Bounds within one unit of (40,0) confirm the transforms were applied in the order
            // given.
            Assert.InRange(bounds.Left, 39f, 41f);
            Assert.InRange(bounds.Top, -1f, 1f);
        }

        [Fact]
        public void ARegionIntersectedWithAnEmptyRegionIsEmptyOnSkia()
        {
            IRegion region = SkiaFactory.Default.CreateRegion(new RectangleF(0, 0, 10, 10));
            // An emptied region clipped to a rectangle stays empty.
            IRegion empty = SkiaFactory.Default.CreateRegion();
            empty.MakeEmpty();
            // Intersecting an emptied region with a rectangle must not bring that rectangle back.
            empty.Combine(new RectangleF(0, 0, 10, 10), CombineMode.Intersect);

            region.Combine(empty, CombineMode.Intersect);

            Assert.True(region.IsEmpty(null));
        }

        [Fact]
        public void ARegionIntersectedWithAnEmptiedRegionIsEmptyOnSkia()
        {
            IRegion region = SkiaFactory.Default.CreateRegion(new RectangleF(0, 0, 10, 10));
            IRegion empty = SkiaFactory.Default.CreateRegion();
            // Unlike the previous test, the emptied region here is used directly, with no further
            // combine.
            empty.MakeEmpty();

            region.Combine(empty, CombineMode.Intersect);

            Assert.True(region.IsEmpty(null));
        }

        [Fact]
        public void ARectangleInflatedByAFactorGrowsAroundItsCentre()
        {
            var rect = new RectangleF(0, 0, 10, 20);

            rect.InflateFactor(0.1f);

            Assert.True(rect.Width > 10f && rect.Height > 20f);
            // Only growth and an unchanged centre are checked: the centre of 0..10 by 0..20 is
            // (5,10).
            Assert.Equal(new PointF(5, 10), new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
        }

        [Fact]
        public void ARoundedRectangleGivenFromItsRightEdgeIsFilledToItsLeftEdge()
        {
            IBitmap bitmap = WinformsFactory.Default.CreateBitmap(120, 70);
            using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
            {
                g.Clear(Color.White);
                // The red fill is checked at x 15 and x 60, both between the given x values 10 and
                // 110, at mid height y = 35.
                BriveVik.Common.Graphics.SpecialForms.RoundedRect.Fill(g, new SolidBrush(Color.Red), 110, 10, 10, 60, 10);
            }

            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(15, 35).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(60, 35).ToArgb());
        }

        [Fact]
        public void AJpegReadFromAStreamOnSkiaIsSavedAsJpegAgain()
        {
            IBitmap source = SkiaFactory.Default.CreateBitmap(20, 20);
            var jpeg = new MemoryStream();
            source.Save(jpeg, BriveVik.Drawing.Imaging.ImageFormat.Jpeg);
            // Wrapping a copy of the bytes gives a stream positioned at 0, whereas the written
            // stream's position is at its end.
            IBitmap bitmap = SkiaFactory.Default.CreateBitmap(new MemoryStream(jpeg.ToArray()));
            string file = Path.Combine(Path.GetTempPath(), "skia-stream.jpg");

            // No format is passed, so the saved bytes show which format the stream-read bitmap
            // chose by itself.
            bitmap.Save(file);

            byte[] saved = File.ReadAllBytes(file);
            File.Delete(file);
            // Every JPEG file starts with the start-of-image marker FF D8.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { saved[0], saved[1] });
        }

        [Fact]
        public void APngReadFromAStreamOnSkiaTellsItsPixelFormat()
        {
            IBitmap source = SkiaFactory.Default.CreateBitmap(20, 20);
            var png = new MemoryStream();
            source.Save(png, BriveVik.Drawing.Imaging.ImageFormat.Png);

            IBitmap bitmap = SkiaFactory.Default.CreateBitmap(new MemoryStream(png.ToArray()));

            Assert.Equal(BriveVik.Drawing.Imaging.PixelFormat.Format32bppArgb, bitmap.PixelFormat);
        }

        [Fact]
        public void TextOnSkiaIsDrawnAtTheWidthOfTheReferenceMeasurement()
        {
            // The current delegate is kept both for restoring it and for calling it inside the
            // replacement.
            var measure = SkiaFactory.MeasureString;
            // The baseline width is measured with Skia's own measurement, before any replacement.
            int width = InkWidth();
            try
            {
                // A reference measurement, as an export installs it, that finds the text half as wide as Skia does.
                SkiaFactory.MeasureString = (s, font, format, bounds) => { SizeF size = measure(s, font, format, bounds); return new SizeF(size.Width / 2, size.Height); };
                // With a baseline of 200 pixels, the drawn ink must span 97 to 103 pixels.
                Assert.InRange(InkWidth(), width / 2 - 3, width / 2 + 3);
            }
            finally
            {
                // The delegate is static, so restoring it here keeps other tests from drawing with
                // the halved measurement.
                SkiaFactory.MeasureString = measure;
            }
        }

        /// <summary>
        /// Renders "MMMM" on a 300 by 60 Skia bitmap and scans it column by column. A column counts
        /// as ink once any pixel has red below 128; the inner loop breaks at the first such pixel,
        /// and right keeps moving to the last inked column.
        /// </summary>
        private static int InkWidth()
        {
            IBitmap bitmap = SkiaFactory.Default.CreateBitmap(300, 60);
            using (IGraphics g = SkiaFactory.Default.CreateGraphics(bitmap))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                g.Clear(Color.White);
                g.DrawString("MMMM", new Font("DejaVu Sans", 24), Brushes.Black, 10, 10, StringFormat.GenericDefault);
            }
            int left = -1, right = -1;
            for (int x = 0; x < 300; x++)
                for (int y = 0; y < 60; y++)
                    if (bitmap.GetPixel(x, y).R < 128) { if (left < 0) left = x; right = x; break; }
            // If no ink is found, both ends stay −1 and the width is 0.
            return right - left;
        }

        /// <summary>
        /// Scans rows 0 to 99 over the 100 columns starting at left, so the bitmap must be at least
        /// left + 100 wide and 100 high. With left = 100 on a 200 wide bitmap, only the second
        /// letter is seen.
        /// </summary>
        private static int InkHeight(IBitmap bitmap, int left)
        {
            int top = -1, bottom = -1;
            for (int y = 0; y < 100; y++)
                for (int x = left; x < left + 100; x++)
                    if (bitmap.GetPixel(x, y).R < 128) { if (top < 0) top = y; bottom = y; break; }
            // The result is the distance between the first and last inked rows, so one row of ink
            // gives 0 and no ink also gives 0.
            return bottom - top;
        }
    }
}
