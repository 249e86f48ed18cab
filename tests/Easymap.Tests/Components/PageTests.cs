using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Special;
using Xunit;

namespace Easymap.Tests.Components
{
    public class PageTests
    {
        [Fact]
        public void ComponentsOnAPageAreHitTestedAndPainted()
        {
            // An A4 page (cm) in the program's page host, as the map view sets it up.
            using (var host = new PaperBasedContainerCtrl { Size = new System.Drawing.Size(210, 297) })
            {
                var paper = new Paper();
                host.Zeichenflaeche = paper;
                var rect = new Rect { Fill = new SolidBrush(Color.Red) };
                var text = new TextElement { Text = "Hallo" };
                paper.AddChild(rect, new ParallelogramF(new RectangleF(2, 2, 8, 6)));
                paper.AddChild(text, new ParallelogramF(new RectangleF(2, 12, 10, 2)));

                // Hit tests go through the host, with points in host pixels.
                Matrix toPixel = paper.CompositeTransform;
                Func<float, float, System.Collections.Generic.List<WindowlessComponent>> hit = (x, y) =>
                {
                    var e = new GetAtEventArgs(EventArgs.Empty, toPixel.TransformPoint(new PointF(x, y)), MessageTypes.Mouse_Move);
                    host.GetAt(host.Root, e);
                    return e.Objects;
                };
                Assert.Contains(rect, hit(6, 5));
                Assert.DoesNotContain(text, hit(6, 5));
                Assert.Contains(text, hit(3, 13));
                Assert.DoesNotContain(rect, hit(3, 13));
                Assert.Contains(paper, hit(15, 25));
                Assert.DoesNotContain(rect, hit(15, 25));
                Assert.DoesNotContain(text, hit(15, 25));

                // Painted into a bitmap the way the add-in sheet draws its page.
                IBitmap bitmap = WinformsFactory.Default.CreateBitmap(210, 297);
                using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
                    host.DrawUnscaled(new PaintArgs(g, DrawAction.Grafikexport, new Rectangle(0, 0, 210, 297)));

                PointF inRect = toPixel.TransformPoint(new PointF(6, 5));
                PointF onPage = toPixel.TransformPoint(new PointF(15, 25));
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel((int)inRect.X, (int)inRect.Y).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel((int)onPage.X, (int)onPage.Y).ToArgb());
                PointF t0 = toPixel.TransformPoint(text.Location.Bounds.Location);
                bool textDrawn = false;
                for (int x = (int)t0.X; x < (int)t0.X + 60 && !textDrawn; x++)
                    for (int y = (int)t0.Y; y < (int)t0.Y + 20 && !textDrawn; y++)
                        { Color c = bitmap.GetPixel(x, y); textDrawn = c.R + c.G + c.B < 300; }
                Assert.True(textDrawn);
            }
        }
    }
}
