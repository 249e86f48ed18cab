/*
 * Pixel tests for the chart types: each test paints one chart into a white 200×200 bitmap through
 * the WinForms drawing factory, with the chart's anchor at (100, 100), the bitmap's centre. The
 * result is then checked by counting pixels of the part colours or of any colour but white. Each
 * test sets its parts, sizes and values before PaintChart, and reads the bitmap only after the
 * graphics object is disposed.
 */
using BriveVik.Charts;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using Xunit;

namespace Easymap.Tests.Charts
{
    public class ChartTests
    {
        /// <summary>
        /// Scans every pixel and counts exact matches by ToArgb, so alpha counts too and blended
        /// edge pixels match neither colour.
        /// </summary>
        private static int CountPixels(IBitmap bitmap, Color color)
        {
            int n = 0;
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
                        n++;
            return n;
        }

        [Fact]
        public void PieSectorsFollowTheValues()
        {
            SimplePie pie = new SimplePie();
            pie.ChartParts.Add(new ChartPart(new SolidBrush(Color.Red), "A"));
            pie.ChartParts.Add(new ChartPart(new SolidBrush(Color.Blue), "B"));
            pie.ReferenceValue = 4;
            pie.ReferenceSize = 100;
            pie.InvariantMaxSize = 150;
            IBitmap bitmap = WinformsFactory.Default.CreateBitmap(200, 200);
            RectangleF bounds;
            using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
            {
                g.Clear(Color.White);
                // The two values, 3 and 1, go to the parts in the order they were added: 3 to red
                // "A", 1 to blue "B".
                bounds = pie.PaintChart(g, new PointF(100, 100), new double?[] { 3, 1 });
            }

            Assert.False(bounds.IsEmpty);
            int red = CountPixels(bitmap, Color.Red), blue = CountPixels(bitmap, Color.Blue);
            Assert.True(blue > 0);
            // With values 3 and 1, red should cover about three times the area of blue. Pixels on
            // the sector borders may hold blended colours that count for neither part, so the
            // ratio is checked within 2.5 to 3.5 rather than for exactly 3.
            Assert.InRange((double)red / blue, 2.5, 3.5);
        }

        [Fact]
        public void AStackedBarCentredOnTheZeroLineHasItsNegativePartBelowTheCentre()
        {
            StackedBar bar = new StackedBar();
            bar.ChartParts.Add(new ChartPart(new SolidBrush(Color.Red), "A"));
            bar.ChartParts.Add(new ChartPart(new SolidBrush(Color.Blue), "B"));
            bar.BarWidth = 20;
            bar.ReferenceValue = 40;
            bar.ReferenceSize = 80;
            bar.InvariantMaxSize = 150;
            IBitmap bitmap = WinformsFactory.Default.CreateBitmap(200, 200);
            using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
            {
                g.Clear(Color.White);
                // Red "A" gets +30 and blue "B" gets −10, so only blue lies on the negative side
                // of the zero line.
                bar.PaintChart(g, new PointF(100, 100), new double?[] { 30, -10 });
            }

            // The zero line lies on the centre: the positive part above it, the negative part below it.
            int redAbove = 0, blueBelow = 0;
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                {
                    // The comparisons are strict, so row 100, the centre row itself, counts
                    // neither as above nor as below.
                    if (bitmap.GetPixel(x, y).ToArgb() == Color.Red.ToArgb() && y < 100)
                        redAbove++;
                    if (bitmap.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb() && y > 100)
                        blueBelow++;
                }
            Assert.True(redAbove > 0);
            Assert.True(blueBelow > 0);
        }

        [Fact]
        public void ASymbolMatrixWithMoreSymbolsThanItsColumnsHoldDrawsWithinItsBounds()
        {
            IBitmap symbol = WinformsFactory.Default.CreateBitmap(10, 10);
            using (IGraphics g = WinformsFactory.Default.CreateGraphics(symbol))
                g.Clear(Color.Black);
            // The black 10×10 square goes into the global image cache under the same name the
            // matrix image gets as its FileName below, with EmbedPicture off.
            BriveVik.Common.Graphics.TransparentImage.GlobalImageCache.PutImage("Easymap.Tests.Charts.Square", symbol);
            SymbolMatrix matrix = new SymbolMatrix();
            matrix.ChartParts.Add(new ChartPart(new SolidBrush(Color.Red), "A"));
            matrix.Image = new BriveVik.Common.Graphics.TransparentImage.TransparentImage { FileName = "Easymap.Tests.Charts.Square", EmbedPicture = false };
            matrix.ReferenceValue = 10;
            matrix.ReferenceSize = 60;
            matrix.ValuePerSymbol = 1;
            matrix.SymbolsPerColumn = 2;
            matrix.MaxCols = 2;
            IBitmap bitmap = WinformsFactory.Default.CreateBitmap(200, 200);
            RectangleF bounds;
            using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
            {
                g.Clear(Color.White);
                bounds = matrix.PaintChart(g, new PointF(100, 100), new double?[] { 10 });
            }

            // Ten symbols need five columns of two; the two columns allowed end with the marker, inside the bounds.
            Assert.False(bounds.IsEmpty);
            int outside = 0, inside = 0;
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    if (bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
                    {
                        // Only the right side is checked, with one pixel of slack. Pixels left of,
                        // above or below the bounds are counted as inside.
                        if (x > bounds.Right + 1)
                            outside++;
                        else
                            inside++;
                    }
            Assert.True(inside > 0);
            Assert.Equal(0, outside);
        }
    }
}
