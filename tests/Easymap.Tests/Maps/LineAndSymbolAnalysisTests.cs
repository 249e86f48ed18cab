using System.IO;
using System.Linq;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class LineAndSymbolAnalysisTests
    {
        [Fact]
        public void LineColouringPaintsEachLineInTheColourAndWidthOfItsClass()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-line-colouring");
            // The test's thread plays the program's UI thread, on which the pages queue their deferred updates.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                // A map of three lines A/B/C (each with an upright piece in the middle third the demo version draws) and a table of values.
                Directory.CreateDirectory(folder);
                string json = Path.Combine(folder, "Linien.geojson");
                string feature = "{{\"type\":\"Feature\",\"properties\":{{\"KEY\":\"{0}\"}},\"geometry\":{{\"type\":\"LineString\",\"coordinates\":{1}}}}}";
                var lines = new[] { "[[8,47],[9.2,48.2],[9.2,48.8]]", "[[9.5,48.2],[9.5,48.8]]", "[[11,50],[9.8,48.8],[9.8,48.2]]" };
                File.WriteAllText(json, "{\"type\":\"FeatureCollection\",\"features\":[" + string.Join(",", lines.Select((line, i) => string.Format(feature, "ABC"[i], line))) + "]}");
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory { ConnectionString = "Provider=GEOJSON;DSN=" + json, Document = doc }.CreateAndInsert(doc.ActivePage.MapContainer.Zeichenflaeche));
                var layer = doc.NodeManager.FindByType<GeographicLayer>(false).Single(l => l.LogicalLayer is ILogicalBorderLayer);
                string csv = Path.Combine(folder, "Strecken.csv");
                File.WriteAllText(csv, "Strecke;Umsatz\nA;9\nB;55\nC;100\n");
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Strecken" };
                table.AutoGenerateColumns();
                DocumentHelper.CreateNewDataSource(doc, table);

                // Analysen > Linienfärbung: the wizard's data page, then created, initialized and inserted; the value column is taken on its classes pages.
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Strecke"] };
                var factory = new AnalyseFactory(doc) { AnalysisType = typeof(EinfacheLinienfaerbung) };
                var analysis = (EinfacheLinienfaerbung)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                foreach (var page in pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>())
                    page.DataColumnName = "Umsatz";
                BriveVik.Common.Deferrer.RunPendingActions();
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);

                // Three width classes, as the Größe page's Klassifiziert tab gives them: 0.1, 0.25 and 0.4 cm.
                var sizes = analysis.GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Größe);
                sizes.Clear();
                sizes.DataType = typeof(double);
                for (int i = 0; i < 3; i++)
                    sizes.InsertKlasse(i, new BriveVik.Classify.Werteklasse(sizes) { von = new[] { 0.0, 50.0, 90.0 }[i], bis = new[] { 50.0, 90.0, 1000.0 }[i], Symbolsize = new[] { 0.1, 0.25, 0.4 }[i] });

                // The page exported as PNG: each line's upright piece in its colour class's colour, as wide as its size class.
                string png = Path.Combine(folder, "lines.png");
                doc.Export(png, doc.ActivePage.MapContainer.Zeichenflaeche, 800, 96);
                var colours = analysis.GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Farbe);
                using (var image = new System.Drawing.Bitmap(png))
                {
                    var widths = new[] { 9.0, 55.0, 100.0 }.Select(value =>
                    {
                        int colour = BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(colours.Analyse(value).farbe).ToArgb();
                        // The width most rows show (the slanting pieces of A and C are wider across).
                        return Enumerable.Range(0, image.Height).Select(y => Enumerable.Range(0, image.Width).Count(x => image.GetPixel(x, y).ToArgb() == colour)).Where(n => n > 0).GroupBy(n => n).OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault();
                    }).ToArray();
                    Assert.True(widths[0] > 0 && widths[0] < widths[1] && widths[1] < widths[2]);
                }
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DatengebirgesModusRowOffersTheThreeWeightingModesAsADropDownAndAChoiceSetsIt()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-datengebirge-modus");
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var factory = new AnalyseFactory(doc) { AnalysisType = typeof(Datengebirge) };
                var analysis = (Datengebirge)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                // The classes page's row Modus (Berechnung): a drop-down of the three modes at the analysis's mode; the third chosen is its mode.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                var row = pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().SelectMany(p => all(p.GetSettingsGrid())).OfType<System.Windows.Forms.Panel>().Single(p => p.Controls.OfType<System.Windows.Forms.Label>().Any(l => l.Text == "Modus"));
                var combo = row.Controls.OfType<System.Windows.Forms.ComboBox>().Single();
                Assert.Equal(new[] { "Konstant", "Linear abnehmend", "Quadratisch abnehmend" }, combo.Items.Cast<object>().Select(o => o.ToString()));
                Assert.Equal(1, combo.SelectedIndex);
                combo.SelectedIndex = 2;
                Assert.Equal(BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl.WeightingMode.WeightQuadraticDegressive, analysis.WeightingMode);
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SymbolAnalysisSizePageOffersUniformAndProportionalSizesAndNoColumnGivesOneVisibleSize()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-symbol-sizes");
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var factory = new AnalyseFactory(doc) { AnalysisType = typeof(Symbolanalyse) };
                var analysis = (Symbolanalyse)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                // The Größe page, as the Farbe page, has the kinds of classification: with a column proportional sizes, without one a uniform size.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                var page = pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().Single(p => p.EditCtrl.EditedFeature == BriveVik.Classify.EditedFeature.Size);
                page.DataColumnName = "Umsatz";
                BriveVik.Common.Deferrer.RunPendingActions();
                var kind = page.GetSettingsGrid().GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>().Single(i => i.PropertyName == "Klassifizierung");
                Assert.Equal(new[] { "Klassifiziert", "Proportional" }, kind.GetStandardValues().Select(o => o.ToString()));

                // Spalte "(keine)": every area's symbol gets the one uniform size.
                page.DataColumnName = null;
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal("Einheitlich", kind.PropertyValue);
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
                var widths = new[] { "A", "B", "C" }.Select(key => analysis.DrawObject(new BriveVik.Maps.Analysis.Layers.PointAnalysisPaintArgs(analysis.ObjectIndex(key), new BriveVik.Drawing.PointF(0, 0), BriveVik.Maps.Analysis.Layers.DrawObjectAspects.DrawObject, new BriveVik.Drawing.Drawing2D.Matrix())).Width).ToArray();
                Assert.True(widths[0] > 0);
                Assert.All(widths, w => Assert.Equal(widths[0], w));
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
