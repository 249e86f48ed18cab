using System;
using System.Linq;
using BriveVik.Easymap.App.Analysen.PropertyPages;
using BriveVik.Easymap.App.Doc;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class LocationAnalysisTests
    {
        [Fact]
        public void HeatmapByLocationIsPaintedInItsShownMapViewAndInAPageExport()
        {
            // A new document in its shown main window (its map view paints through its paint buffer).
            var create = typeof(BriveVik.Easymap.App.EMApplication).GetMethod("CreateInNewForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var doc = (EMDocument)create.Invoke(BriveVik.Easymap.App.EMApplication.Create(), new object[] { new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), true), false, true });
            System.Windows.Forms.Application.DoEvents();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-heatmap");
            try
            {
                Insert(doc, folder, "Heatmapanalyse", typeof(BriveVik.Maps.Analysis.Recordbased.Heatmapanalyse));

                // The view painted on the screen and into a bitmap, and the page exported as PNG: the heatmap's orange spots lie
                // on the blue square the demo version shows (neither the square, its frame nor the page's texts are orange).
                var host = doc.ActivePage.MapContainer;
                host.Refresh(true);
                using (var image = new System.Drawing.Bitmap(host.Width, host.Height))
                {
                    host.DrawToBitmap(image, new System.Drawing.Rectangle(0, 0, host.Width, host.Height));
                    Assert.True(Orange(image) > 0);
                }
                string png = System.IO.Path.Combine(folder, "heatmap.png");
                doc.Export(png, host.Zeichenflaeche, 297, 96);
                using (var image = new System.Drawing.Bitmap(png))
                    Assert.True(Orange(image) > 0);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RasterAnalysisIsClassedByTheColumnChosenForItsColours()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-raster");
            try
            {
                var analysis = (BriveVik.Maps.Analysis.Recordbased.Rasteranalyse)Insert(doc, folder, "Rasteranalyse", typeof(BriveVik.Maps.Analysis.Recordbased.Rasteranalyse));

                // The cells as drawn first hold the Lon the wizard left in the column. Spalte = Umsatz on the Rasterfärbung tab:
                // the result table's cells (whose values its classes are made from) hold the places' Umsatz, as numbers.
                Assert.Equal(5, analysis.GetRasterAggregatedDataForKlassifizierung().Cast<object>().Count());
                analysis.DataColumnNames[0] = "Umsatz";
                var values = analysis.GetResultTable().Columns[1];
                Assert.Equal(new[] { 10.0, 40.0, 70.0, 55.0, 90.0 }, analysis.GetRasterAggregatedDataForKlassifizierung().Cast<object>().Select(Convert.ToDouble));
                Assert.NotEqual(typeof(string), values.DataType);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void APlaceOnTheEdgeWhereARasterCellStartsFallsIntoThatCell()
        {
            // Cells 10 wide from 0: a place at (10, 30) lies where the cell [1,3] starts, as its bounds say.
            var raster = new BriveVik.Maps.Analysis.Common.Rasterizer { Pivot = new BriveVik.Drawing.PointF(0, 0), RasterWidth = new BriveVik.Drawing.SizeF(10, 10) };
            var cell = raster.FindCell(new BriveVik.Drawing.PointF(10, 30));
            Assert.Equal("[1,3]", cell.ToString());
            Assert.Equal(new BriveVik.Drawing.PointF(10, 30), raster.GetCellBounds(cell).Location);
        }

        [Fact]
        public void HeatmapPagesNameTheirRowsAndTheCountingColumn()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-heatmap-pages");
            try
            {
                var analysis = (BriveVik.Maps.Analysis.Recordbased.Heatmapanalyse)Insert(doc, folder, "Heatmapanalyse", typeof(BriveVik.Maps.Analysis.Recordbased.Heatmapanalyse));
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                var rows = pages.SelectMany(all).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().SelectMany(g => g.GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>()).ToList();
                // The Heatmap tab's rows are its settings by their German names, under Darstellung (radius, unit and weighting stand
                // on the Berechnung page); the counting column the Spalte row offers before a column is chosen is named plainly.
                Assert.Equal(new[] { "Abschneiden", "Klassifizierung nach dem Zoomen aktualisieren", "Randdarstellung" }, rows.Where(i => i.PropertyDescriptor.Category == "Darstellung").Select(i => i.PropertyDescriptor.DisplayName));
                Assert.DoesNotContain(rows, i => i.PropertyDescriptor.Category == "Misc");
                Assert.Contains("(nicht datenabhängig)", analysis.GeoReferencableSelectedTable.Columns.Cast<BriveVik.Data.Common.Column>().Select(c => c.Caption));
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void UmkreisAnalysisLegendOnTheSheetShowsItsCircles()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-umkreis-legend");
            try
            {
                var analysis = (BriveVik.Maps.Analysis.Recordbased.RecordbasedAnalysis)Insert(doc, folder, "Umkreisanalyse", typeof(BriveVik.Maps.Analysis.Recordbased.Umkreisanalyse));
                // The radius by Umsatz in three classes, as its Radius tab sets it (Spalte, then the classes of its values).
                var kai = ((BriveVik.Maps.Analysis.IKlassifizierteAnalyseImplementationProvider)analysis).AnalysisImplementation;
                var radius = kai.GetKlassifizierung(kai.Count - 1);
                analysis.DataColumnNames[1] = "Umsatz";
                BriveVik.Classify.KlassifizierungHelper.SetDataBound(radius, true, null, BriveVik.Classify.EditedFeature.Größe);
                radius.GenWithMode(3, new object[] { 10.0, 40.0, 70.0, 55.0, 90.0 }, BriveVik.Classify.GenModes.Gleichverteilt);

                // "Neue Legende auf dem Blatt": the legend is inserted with a row per radius class, each with its circle's
                // patch, larger from class to class, and the page exported as PNG (10 pixels a centimetre) draws them in the legend's place.
                var command = (BriveVik.Common.CommandSupport.Command)Activator.CreateInstance(typeof(BriveVik.Easymap.App.EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandNeueAnalyselegendeBlatt"), doc, analysis);
                command.ExecuteAsync().GetAwaiter().GetResult();
                var legend = doc.NodeManager.FindByType<BriveVik.Maps.Analysis.LegendComponents.AnalysisLegendComponent>(false).Single(l => l.LegendBuilder != null);
                var widths = legend.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls.LegendSampleElement>().Select(e => e.Location.Bounds.Width).ToList();
                Assert.Equal(3, widths.Count);
                Assert.True(widths[0] < widths[1] && widths[1] < widths[2], string.Join(" ", widths));
                var bounds = legend.Location.Normalized.Bounds;
                string png = System.IO.Path.Combine(folder, "legend.png");
                doc.Export(png, doc.ActivePage.MapContainer.Zeichenflaeche, 297, 96);
                using (var image = new System.Drawing.Bitmap(png))
                {
                    var frame = System.Drawing.Rectangle.Ceiling(new System.Drawing.RectangleF(bounds.Left * 10, bounds.Top * 10, bounds.Width * 10, bounds.Height * 10));
                    Assert.True(Enumerable.Range(frame.Left, frame.Width).Sum(x => Enumerable.Range(frame.Top, frame.Height).Count(y => image.GetPixel(x, y).A > 0 && image.GetPixel(x, y).GetBrightness() < 0.7f)) > 0);
                }
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AnUmkreisOutlineOneMillimetreWideIsDrawnOneMillimetreWide()
        {
            // Linienbreite 1 mm on the Umkreis tab, drawn at two pixels a map unit: dpi / 25.4 pixels, half as many map units.
            var implementation = new BriveVik.Maps.Analysis.Common.UmkreisanalyseImplementation { UniformLineWidthScreen = new BriveVik.Common.Graphics.Metric.MetricFloat(1, BriveVik.Common.Graphics.Metric.MetricUnit.Mm) };
            var bitmap = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateBitmap(10, 10);
            using (var g = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateGraphics(bitmap))
            {
                g.Transform = new BriveVik.Drawing.Drawing2D.Matrix(2f, 0f, 0f, 2f, 0f, 0f);
                Assert.Equal(g.DpiX / 25.4 / 2, implementation.GetWorldLineWidth(g), 2);
            }
        }

        [Fact]
        public void AnUmkreisOnALatLonMapNearTheEquatorBecomesAPolygonAsWideAndHighAsItsDrawnEllipse()
        {
            // 10 km around 10° E 5° N on a WGS84 map: the degrees of a kilometre differ a little east and north, so the
            // circle is drawn as an ellipse; its polygon (as selections and masks take it) spans the same bounds.
            var implementation = new BriveVik.Maps.Analysis.Common.UmkreisanalyseImplementation();
            var shape = implementation.CreateElement(BriveVik.Projection.SpatialReference.LatLonWGS84, new BriveVik.Maps.Providers.GeoCoordinate(new BriveVik.Drawing.PointF(10f, 5f), BriveVik.Projection.SpatialReference.LatLonWGS84), 10000);
            var bounds = shape.GetBounds();
            var polygon = shape.ToPolyPolygonF().BoundingBox;
            Assert.NotEqual(bounds.Width, bounds.Height, 4);
            Assert.Equal(bounds.Width, polygon.Width, 1e-5);
            Assert.Equal(bounds.Height, polygon.Height, 1e-5);
        }

        [Fact]
        public void AMovedChartOfAnAnalysisWithoutAnIdColumnGoesBackToItsPlace()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-chart-reset");
            try
            {
                // The places' charts, by their rows (the table has no ID column): O1's chart dragged aside, then
                // "Originalposition wiederherstellen" on it puts it back on its place.
                Insert(doc, folder, "Diagrammanalyse", typeof(BriveVik.Maps.Analysis.Recordbased.Diagrammanalyse));
                var layer = doc.NodeManager.FindByType<BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer>(false).Single();
                var symbol = (BriveVik.Maps.Analysis.Layers.Elements.VirtualSymbol)layer.GetVChild(0);
                symbol.Location = symbol.Location.Translate(0.5f, 0.5f);
                Assert.NotEqual(layer.GetCenter(0), symbol.Location.Pivot);
                Assert.True(symbol.CanResetLocations());
                Assert.True(symbol.ResetLocations());
                Assert.Equal(layer.GetCenter(0), symbol.Location.Pivot);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.Directory.Delete(folder, true);
            }
        }

        private static int Orange(System.Drawing.Bitmap image)
        {
            return Enumerable.Range(0, image.Width).Sum(x => Enumerable.Range(0, image.Height).Count(y => image.GetPixel(x, y).A > 0 && image.GetPixel(x, y).R - image.GetPixel(x, y).B > 60));
        }

        // The map's squares and the table Orte, then Analysen > (kind) > standortbezogen with Lat/Lon, Fertig stellen; a column
        // given is the one dropped on the map, as the drop page's factory hands it on.
        internal static BriveVik.Maps.Analysis.Analysis Insert(EMDocument doc, string folder, string kind, Type type, string droppedColumn = null)
        {
            KopplungTests.SquaresAndTable(doc, folder, out var _);
            string csv = System.IO.Path.Combine(folder, "Orte.csv");
            System.IO.File.WriteAllText(csv, "Ort;Lon;Lat;Umsatz;Kosten\nO1;10.2;48.3;10;5\nO2;10.7;48.6;40;7\nO3;8.3;48.4;70;2\nO4;8.7;48.8;55;9\nO5;9.5;48.5;90;4\n");
            var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
            var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Orte" };
            table.AutoGenerateColumns();
            DocumentHelper.CreateNewDataSource(doc, table);
            var derivat = BriveVik.Easymap.App.Analysen.Analyseninformation.Default[kind].Derivate.Single(d => type == null || d.ImplementingType == type);
            var sample = (BriveVik.Maps.Analysis.Analysis)Activator.CreateInstance(derivat.ImplementingType);
            var page = (PageRecordBasedAnalysisSettings)PageAnalysisSettingsHelper2.CreatePage(sample);
            PageAnalysisSettingsHelper2.InitBaseSettingsPage(page, sample, doc, false, false);
            page.DataSource = table;
            page.Geocoder = new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" };
            Assert.True(page.ValidatePage(true));
            if (droppedColumn != null)
                page.Settings.PreselectedDataColumns = new[] { table.Columns[droppedColumn] };
            var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
            var analysis = factory.Create();
            factory.InitializeAnalysis(analysis, page.Settings);
            factory.Insert(analysis);
            page.Dispose();
            return analysis;
        }

        [Fact]
        public void HeatmapsDarstellungRowsOfferTheirValuesByTheirGermanNamesAndAChoiceSetsThem()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-heatmap-rand");
            try
            {
                var analysis = (BriveVik.Maps.Analysis.Recordbased.Heatmapanalyse)Insert(doc, folder, "Heatmapanalyse", typeof(BriveVik.Maps.Analysis.Recordbased.Heatmapanalyse));
                // The Heatmap tab's rows Randdarstellung, Abschneiden and the zoom row: drop-downs of their values by name; the third mode chosen is its mode.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                System.Func<string, System.Windows.Forms.ComboBox> row = name => pages.SelectMany(all).OfType<System.Windows.Forms.Panel>()
                    .Single(p => p.Controls.OfType<System.Windows.Forms.Label>().Any(l => l.Text == name)).Controls.OfType<System.Windows.Forms.ComboBox>().Single();
                Assert.Equal(new[] { "Standard", "An Flächenebenen abschneiden" }, row("Abschneiden").Items.Cast<object>().Select(o => o.ToString()));
                Assert.Equal(new[] { "Ja", "Nein" }, row("Klassifizierung nach dem Zoomen aktualisieren").Items.Cast<object>().Select(o => o.ToString()));
                var combo = row("Randdarstellung");
                Assert.Equal(new[] { "Standard", "Ausblenden", "Voller Hintergrund" }, combo.Items.Cast<object>().Select(o => o.ToString()));
                Assert.Equal(0, combo.SelectedIndex);
                combo.SelectedIndex = 2;
                Assert.Equal(BriveVik.Maps.Analysis.Common.RandError.FullBackground, analysis.HeatmapanalyseImplementation.RandMode);
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.Directory.Delete(folder, true);
            }
        }
    }
}
