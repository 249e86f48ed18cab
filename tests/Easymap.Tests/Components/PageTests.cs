using System;
using System.IO;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Factories;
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

        [Fact]
        public void AnA3SheetsOverlapWiderThanHalfAnA4SheetIsKeptWhenReadAgain()
        {
            // A sheet set up as A3 landscape with a 15 cm overlap, written and read as the document does.
            var paper = new Paper { LogicalPageSettings = new BriveVik.Common.Printing.DeviceIndependentPageSettings(42f, 29.7f, new float[] { 1, 1, 1, 1 }, BriveVik.Common.Printing.DeviceIndependentPageSettings.MeasurementUnit.Centimeter) };
            paper.Overlap = new SizeF(15, 5);
            var text = new System.Text.StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(text))
            {
                writer.WriteStartElement("Paper");
                paper.WriteXml(writer);
                writer.WriteEndElement();
            }
            var read = new Paper();
            using (var reader = System.Xml.XmlReader.Create(new StringReader(text.ToString())))
            {
                reader.MoveToContent();
                read.ReadXml(reader);
            }
            Assert.Equal(15f, read.Overlap.Width);
        }

        [Fact]
        public void APagePastedAsANewPageIsTakenBackByUndoAndComesBackByRedo()
        {
            var doc = Easymap.Tests.Controls.MapViewTests.NewDocumentShown();
            try
            {
                // The sheet copied (Bearbeiten > Kopieren) and pasted as a new page "Karte (2)".
                var tabs = doc.MainForm.TabControl.TabPages;
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.CopyWindowlessComponent(doc, doc.ActivePage.MapContainer.Zeichenflaeche);
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.PasteAsNewPage(doc);
                MapView page = doc.ActivePage;
                Paper pasted = page.MapContainer.Zeichenflaeche;
                Assert.Equal(2, tabs.Count);
                Action<string> click = item => ((System.Windows.Forms.ToolStripMenuItem)doc.Form.GetType().GetField(item, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(doc.Form)).PerformClick();
                // Bearbeiten > Rückgängig: the page and its tab are gone; Wiederholen: the page is back with the pasted sheet.
                click("mnuEditUndo");
                Assert.Equal(1, tabs.Count);
                Assert.True(page.Deleted);
                click("mnuEditRedo");
                Assert.Equal(2, tabs.Count);
                Assert.False(page.Deleted);
                Assert.Same(pasted, Assert.Single(page.MapContainer.Root.Childs.OfType<Paper>()));
                Assert.Same(pasted, page.MapContainer.Zeichenflaeche);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void APageWithAMapIsPaintedInTheColoursOfItsLayer()
        {
            // Two areas side by side (KEY 1 west, KEY 2 east), coloured by an SLD as the layer command
            // "Darstellungsvorlage laden" does.
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-pagemap.geojson");
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,50],[8,50],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":2},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");
            const string rule = @"<Rule><ogc:Filter><ogc:PropertyIsEqualTo><ogc:PropertyName>KEY</ogc:PropertyName><ogc:Literal>{0}</ogc:Literal></ogc:PropertyIsEqualTo></ogc:Filter><PolygonSymbolizer><Fill><CssParameter name=""fill"">{1}</CssParameter></Fill></PolygonSymbolizer></Rule>";
            string sld = @"<StyledLayerDescriptor version=""1.0.0"" xmlns=""http://www.opengis.net/sld"" xmlns:ogc=""http://www.opengis.net/ogc""><NamedLayer><Name>areas</Name><UserStyle><FeatureTypeStyle>"
                + string.Format(rule, 1, "#FF0000") + string.Format(rule, 2, "#0000FF") + "</FeatureTypeStyle></UserStyle></NamedLayer></StyledLayerDescriptor>";

            // A map view (the page of a document window) in a window, as the add-in's sheet holds it.
            using (var form = new System.Windows.Forms.Form { Width = 600, Height = 700 })
            using (var view = new MapView { Dock = System.Windows.Forms.DockStyle.Fill })
            {
                form.Controls.Add(view);
                form.Show();
                System.Windows.Forms.Application.DoEvents();
                var host = view.MapContainer;
                // The view's layout gives the page the room of the view (beside its scroll bars).
                Assert.True(host.Width > view.Width - 40 && host.Height > view.Height - 80);
                // "Insert map": the layer factory puts a map area with the file's layers onto the page.
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + path).CreateAndInsert(host.Zeichenflaeche));
                var area = host.Zeichenflaeche.Childs.OfType<GeographicArea>().Single();
                var layer = area.Childs.OfType<GeographicLayer>().Select(l => l.LogicalLayer).OfType<PolygonLayer>().Single();
                layer.SetSldStyleDefinition(sld);
                view.ZoomAll();

                // Painted the way the add-in sheet draws its page (Sheet.Draw), at the size of the view.
                IBitmap bitmap = WinformsFactory.Default.CreateBitmap(host.Width, host.Height);
                using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
                    host.DrawUnscaled(new PaintArgs(g, DrawAction.Grafikexport, new Rectangle(0, 0, host.Width, host.Height)));

                // Pixels of a point in each area (lon 8.8 and 9.2, lat 49, in the middle third that a file map
                // without the OGR licence paints); the map area shows the layer in web mercator metres.
                Func<double, double, PointF> pixel = (lon, lat) => area.CompositeTransform.TransformPoint(new PointF(
                    (float)(lon * 20037508.34 / 180), (float)(Math.Log(Math.Tan((90 + lat) * Math.PI / 360)) * 6378137)));
                PointF west = pixel(8.8, 49), east = pixel(9.2, 49);
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel((int)west.X, (int)west.Y).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel((int)east.X, (int)east.Y).ToArgb());
            }
        }

        [Fact]
        public void AFileMapWithoutTheOgrLicencePaintsOnlyTheMiddleThirdOfItsLayer()
        {
            // One area from lon 8 to 10, lat 48 to 50; without the OGR formats' licence the layer is a demo
            // version that paints only the middle third of its extent.
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-demomap.geojson");
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[10,48],[10,50],[8,50],[8,48]]]}}]}");
            using (var form = new System.Windows.Forms.Form { Width = 600, Height = 700 })
            using (var view = new MapView { Dock = System.Windows.Forms.DockStyle.Fill })
            {
                form.Controls.Add(view);
                form.Show();
                System.Windows.Forms.Application.DoEvents();
                var host = view.MapContainer;
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + path).CreateAndInsert(host.Zeichenflaeche));
                var area = host.Zeichenflaeche.Childs.OfType<GeographicArea>().Single();
                view.ZoomAll();
                IBitmap bitmap = WinformsFactory.Default.CreateBitmap(host.Width, host.Height);
                using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
                    host.DrawUnscaled(new PaintArgs(g, DrawAction.Grafikexport, new Rectangle(0, 0, host.Width, host.Height)));

                Func<double, Color> pixelAtLat49 = lon =>
                {
                    PointF p = area.CompositeTransform.TransformPoint(new PointF((float)(lon * 20037508.34 / 180), 6274861f));
                    return bitmap.GetPixel((int)p.X, (int)p.Y);
                };
                // Outside the middle third the page shows what it shows beside the map; inside, the area.
                Color beside = bitmap.GetPixel(host.Width - 3, host.Height / 2);
                Assert.Equal(beside.ToArgb(), pixelAtLat49(8.2).ToArgb());
                Assert.NotEqual(beside.ToArgb(), pixelAtLat49(9).ToArgb());
            }
        }
    }
}
