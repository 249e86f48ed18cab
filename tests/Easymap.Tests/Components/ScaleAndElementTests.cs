using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using Xunit;

namespace Easymap.Tests.Components
{
    // Scales set on a map and on a Lupe, a dragged text frame and the Grenzlegende, on a document's page behind the
    // licence check as in InsertedElementTests.
    public class ScaleAndElementTests
    {
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "easymap-test-scale");

        // In a legend's exported entries (the lower half) no letter reaches the last twentieth of the width, where it would
        // run into the frame; a column dark all the way down is the frame itself.
        internal static void AssertNoLetterReachesTheRightFrame(string png)
        {
            using (var image = new System.Drawing.Bitmap(png))
            {
                var rows = Enumerable.Range(image.Height / 2, image.Height / 2);
                Func<int, int, bool> dark = (x, y) => image.GetPixel(x, y).A > 128 && image.GetPixel(x, y).GetBrightness() < 0.5;
                foreach (int x in Enumerable.Range(image.Width * 19 / 20, image.Width / 20).Where(x => !rows.All(y => dark(x, y))))
                    Assert.DoesNotContain(rows, y => dark(x, y));
            }
        }

        static EMDocument NewDocument()
        {
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                return (EMDocument)create.Invoke(EMApplication.Create(), new object[] { new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), false, true });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        // A new document whose first page holds a GeoJSON map of two squares (keys A and B).
        internal static EMDocument DocumentWithMap(out Paper sheet, out GeographicArea area)
        {
            Directory.CreateDirectory(Folder);
            string json = Path.Combine(Folder, "squares.geojson");
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                @"{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}," +
                @"{""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
            EMDocument doc = NewDocument();
            sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
            Assert.True(new EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(sheet));
            area = sheet.FindByType<GeographicArea>(false).First();
            return doc;
        }

        [Fact]
        public void AScaleSetOnAMapAndOnALupeReadsBack()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet, out GeographicArea area);
            // The Lupe's dialog (its map) accepted with OK.
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            timer.Tick += (s, e) => (System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal)?.AcceptButton as System.Windows.Forms.Button)?.PerformClick();
            try
            {
                // Maßstab setzen (Kartenausschnitt ändern) on the map: 1:5,000 and 1:1,000 read back as set.
                foreach (double value in new[] { 5000.0, 1000.0 })
                {
                    area.SetMapScale(value, ScaleChangeMode.ChangeViewport);
                    Assert.Equal(1, area.GetMapScale() / value, 2);
                }

                // Einfügen > Objekte > Lupe on a frame half the map's width: it shows the map's view at half its size.
                area.SetMapScale(500000, ScaleChangeMode.ChangeViewport);
                var loc = area.RootLocation.Bounds;
                timer.Start();
                Assert.True(new LupeFactory { Document = doc }.CreateAndInsert(sheet, new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(loc.X, loc.Y, loc.Width / 2, loc.Height / 2))));
                timer.Stop();
                Lupe lupe = sheet.Childs.OfType<Lupe>().Single();
                Assert.Same(area, lupe.Master);
                Assert.Equal(2, lupe.GetMapScale() / area.GetMapScale(), 2);
                lupe.SetMapScale(100000, ScaleChangeMode.ChangeViewport);
                Assert.Equal(1, lupe.GetMapScale() / 100000, 2);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnRtfTextInsertedByDraggingAFrameKeepsTheFramesSize()
        {
            EMDocument doc = NewDocument();
            try
            {
                // Einfügen > Objekte > RTF-Text in the page's insert mode, a frame dragged from (200, 400) to (400, 500).
                var view = doc.Form.ActivePage;
                view.SwitchToInsertObject(new RTFTextFactory { Document = doc });
                foreach (var (name, x, y) in new[] { ("OnMouseDown", 200, 400), ("OnMouseMove", 300, 450), ("OnMouseMove", 400, 500), ("OnMouseUp", 400, 500) })
                    typeof(System.Windows.Forms.Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.MapContainer, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0) });

                var rect = view.MapContainer.Zeichenflaeche.Childs.OfType<RTFTextElement>().Single().RootLocation.Bounds;
                Assert.Equal(200f, rect.X, 1);
                Assert.Equal(200f, rect.Width, 1);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheGrenzlegendesEntryLiesWithinItsFrameInThePngExport()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet, out GeographicArea area);
            try
            {
                // The map's command "Neue Grenzlegende auf Blatt", its entry the squares' border ("squares"), exported as PNG.
                area.Commands.Cast<BriveVik.Common.CommandSupport.Command>().First(m => m.GetType().Name == "CommandNeueGrenzlegendeBlatt").ExecuteAsync().AssertCompleted();
                doc.ActivePage.MapContainer.DoPerformLayout();
                var legend = sheet.FindByType<BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent>(false).Single();
                // Its texts in the settings' legend font, in points whatever the legend's width.
                Assert.Equal(BriveVik.Easymap.GlobalSettings.Current.DefaultLegendFont.Size, LayoutMetricHelper.GetCoordsFontInPoints(legend.Font, legend).Size, 1);
                string png = Path.Combine(Folder, "grenzlegende.png");
                File.Delete(png);
                doc.Export(png, legend, 0, 400);
                // No letter of its entry runs into its frame.
                AssertNoLetterReachesTheRightFrame(png);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheGrenzlegendeRebuiltKeepsItsMapInOneStep()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet, out GeographicArea area);
            try
            {
                // The map's "Neue Grenzlegende auf Blatt", then the legend's "Legende neu aufbauen": its binding to the map
                // stays, to be saved, and the rebuild is one step: one Rückgängig leaves the legend with its map, as before.
                area.Commands.Cast<BriveVik.Common.CommandSupport.Command>().First(m => m.GetType().Name == "CommandNeueGrenzlegendeBlatt").ExecuteAsync().AssertCompleted();
                var legend = sheet.FindByType<BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent>(false).Single();
                int steps = doc.UndoManager.UndoContainers.Count;
                legend.Commands.Cast<BriveVik.Common.CommandSupport.Command>().First(m => m.GetType().Name == "CommandRebuildLegend").ExecuteAsync().AssertCompleted();
                Assert.Contains(doc.DataBindingManager.Find(legend.Name), b => b.BindFrom == area.Name);
                doc.UndoManager.Undo();
                Assert.Equal(steps, doc.UndoManager.UndoContainers.Count);
                Assert.Same(area, legend.LegendProvider);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ARectanglesShadowIsDrawnBesideItNotOverItsFill()
        {
            EMDocument doc = NewDocument();
            try
            {
                // Einfügen > Rechteck, placed off the whole centimetres, its Füllung yellow, Schattenfarbe grey and
                // Schattenabstand 12 pt; the page drawn as on screen.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new RectFactory { Document = doc }.CreateAndInsert(sheet));
                Rect rect = sheet.Childs.OfType<Rect>().Single();
                rect.Location = new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(4.5f, 6.5f, 6, 3));
                rect.Fill = new BriveVik.Drawing.SolidBrush(BriveVik.Drawing.Color.Yellow);
                rect.Shadow = new BriveVik.Drawing.Pen(BriveVik.Drawing.Color.Gray, LayoutMetricHelper.GetPointDistanceInCoords(12, sheet));
                var host = doc.ActivePage.MapContainer;
                BriveVik.Drawing.IBitmap bitmap = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateBitmap(host.Width, host.Height);
                using (BriveVik.Drawing.IGraphics g = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateGraphics(bitmap))
                    host.DrawUnscaled(new PaintArgs(g, DrawAction.Grafikexport, new BriveVik.Drawing.Rectangle(0, 0, host.Width, host.Height)));

                // The rectangle's fill is yellow all over; its shadow lies beside it, to the right and below.
                var corners = rect.Location.Corners.Select(rect.CompositeTransform.TransformPoint).ToArray();
                float left = corners.Min(c => c.X), right = corners.Max(c => c.X), top = corners.Min(c => c.Y), bottom = corners.Max(c => c.Y);
                float shift = rect.CompositeTransform.TransformSize(rect.Shadow.Width);
                Func<float, float, int> pixel = (x, y) => bitmap.GetPixel((int)x, (int)y).ToArgb();
                for (float x = left + 3; x < right - 3; x += (right - left) / 12)
                    for (float y = top + 3; y < bottom - 3; y += (bottom - top) / 12)
                        Assert.Equal(BriveVik.Drawing.Color.Yellow.ToArgb(), pixel(x, y));
                Assert.Equal(BriveVik.Drawing.Color.Gray.ToArgb(), pixel(right + shift / 2, (top + bottom) / 2));
                Assert.Equal(BriveVik.Drawing.Color.Gray.ToArgb(), pixel((left + right) / 2, bottom + shift / 2));
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ATableCellWhoseContentWasClearedIsSavedWithoutAContentName()
        {
            // A grid cell without content, as ClearChild leaves it, written as the grid writes its cells when saved.
            var grid = new Grid();
            grid.SetChild(0, 0, (WindowlessComponent)null);
            GridCell cell = grid.GetChild(0, 0);
            var text = new System.Text.StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(text))
            {
                writer.WriteStartElement("Cell");
                cell.WriteXml(writer);
                writer.WriteEndElement();
            }
            Assert.DoesNotContain("CmpName", text.ToString());
        }
    }
}
