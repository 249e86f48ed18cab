using System.IO;
using System.Linq;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.PropertyPages;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class MultiColumnAnalysisTests
    {
        [Fact]
        public void MehrfacheFlaechenfaerbungFromItsWizardHatchesAnAreaInTheColoursOfItsRowsAndOpensItsPages()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-mehrfache-flaechenfaerbung");
            // The test's thread plays the program's UI thread, on which the pages queue their deferred updates.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                // Area A has two rows (9 and 100), B and C one each.
                var table = Table(doc, folder, "Zeilen", "Gebiet;Umsatz\nA;9\nA;100\nB;55\nC;100\n");
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var analysis = (BriveVik.Maps.Analysis.Mapbased.MultiFlaechenfarbung)Insert(doc, "MultiFlaechenfaerbung", null, settings);
                Assert.Contains(analysis, doc.AnalysisManager.Items.Cast<Analysis>());

                // Eigenschaften: the colour page, where the value column is chosen (the hatch width is one for all areas).
                var pages = PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                var page = pages.SelectMany(All).OfType<PageKlassifizierung>().Single();
                Assert.Equal("Umsatz", page.DataColumnName);
                // Three classes of the values, as entered in the row Anzahl Klassen.
                var count = All(page).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Anzahl Klassen");
                Assert.True(count.SetFormattedValue("3"));
                BriveVik.Common.Deferrer.RunPendingActions();
                PropertyDialog.ReleasePropertyPages(pages);

                // Painted: A in stripes of the colours of 9 and 100, B and C each in the one colour of its class.
                var elements = layer.LogicalLayer.Elements;
                var colours = new[] { "A", "B", "C" }.Select(key =>
                {
                    var paint = new BriveVik.Maps.Providers.AreaPaintEventArgs(new BriveVik.Maps.Layout.Styles.StyleSizeConversion.DefaultStylingContext(() => 100000, () => 1), key, elements[key].Index, elements[key].ParentPlacement);
                    Assert.True(analysis.OnAreaPaint(null, paint));
                    var bitmap = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateBitmap(60, 60);
                    using (var g = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateGraphics(bitmap))
                        g.FillRectangle(paint.Brush, 0, 0, 60, 60);
                    return Enumerable.Range(0, 60).SelectMany(x => Enumerable.Range(0, 60).Select(y => bitmap.GetPixel(x, y).ToArgb())).Distinct().ToArray();
                }).ToArray();
                System.Func<double, int> colour = v => BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(analysis.Klassifizierung.Analyse(v).farbe).ToArgb();
                Assert.Equal(3, new[] { colour(9), colour(55), colour(100) }.Distinct().Count());
                Assert.Equal(new[] { colour(9), colour(100) }.OrderBy(c => c), colours[0].OrderBy(c => c));
                Assert.Equal(new[] { colour(55) }, colours[1]);
                Assert.Equal(new[] { colour(100) }, colours[2]);
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> All(System.Windows.Forms.Control c)
        {
            return new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(All));
        }

        private static EMDataSource Table(EMDocument doc, string folder, string name, string text)
        {
            string csv = Path.Combine(folder, name + ".csv");
            File.WriteAllText(csv, text);
            var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
            provider.Filename = csv;
            var table = new EMDataSource(doc.DataManager, provider) { Caption = name };
            table.AutoGenerateColumns();
            DocumentHelper.CreateNewDataSource(doc, table);
            return table;
        }

        // Analysen > (kind) [> subtype]: the derivat's analysis created, initialized with the wizard's settings and inserted.
        private static Analysis Insert(EMDocument doc, string kind, System.Type subtype, AnalysisEditSettings settings)
        {
            var derivat = Analyseninformation.Default[kind].Derivate.Single(d => subtype == null || d.ImplementingType == subtype);
            var factory = new AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
            var analysis = factory.Create();
            factory.InitializeAnalysis(analysis, settings);
            factory.Insert(analysis);
            return analysis;
        }
    }
}
