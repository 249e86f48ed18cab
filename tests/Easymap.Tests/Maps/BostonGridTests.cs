using System.IO;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class BostonGridTests
    {
        [Fact]
        public void BostonGridFromItsWizardTakesAColumnOnEachAxisPageAndPaintsEachAreaInTheColourOfItsClassCombination()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-bostongrid");
            // The test's thread plays the program's UI thread, on which the pages queue their deferred updates.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                var analysis = Insert(doc, folder, out var layer);

                // Eigenschaften, as opened after Fertigstellen: a page for each axis, on which its column is chosen, and the grid's page.
                var pages = PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                var axes = pages.SelectMany(all).OfType<PageKlassifizierung>().ToArray();
                Assert.Equal(new[] { "X-Achse", "Y-Achse" }, axes.Select(p => p.Text));
                Assert.Same(analysis, pages.SelectMany(all).OfType<PageBostonGrid>().Single().BostonGridAnalyse);
                axes[1].DataColumnName = "Kunden";
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(new[] { "Umsatz", "Kunden" }, analysis.DataColumnNames);
                PropertyDialog.ReleasePropertyPages(pages);

                // Three classes on each axis, a grid of 3 x 3 colours, each the X class's hue lightened by the Y class's grey:
                // A (9, 1) green on black, B (55, 50) yellow on dark grey, C (100, 100) red on grey.
                Assert.Equal(9, analysis.KlassifizierungCommon.Count);
                var elements = layer.LogicalLayer.Elements;
                var colours = new[] { "A", "B", "C" }.Select(key =>
                {
                    var paint = new AreaPaintEventArgs(new DefaultStylingContext(() => 100000, () => 1), key, elements[key].Index, elements[key].ParentPlacement);
                    Assert.True(analysis.OnAreaPaint(null, paint));
                    return ((SolidBrush)paint.Brush).Color.ToArgb();
                });
                Assert.Equal(new[] { Color.FromArgb(0, 128, 0), Color.FromArgb(255, 255, 64), Color.FromArgb(255, 128, 128) }.Select(c => c.ToArgb()), colours);
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ANewBostonGridPaintsEachAreaInTheColourOfItsClassCombinationAtOnce()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-bostongrid-new");
            try
            {
                // No column chosen on Fertigstellen: each axis takes the first number column, no page touched.
                var analysis = Insert(doc, folder, out var layer);

                // A green on black, B yellow on dark grey, C red on grey: the grid's own colours at once, not white.
                var colours = new[] { "A", "B", "C" }.Select(key =>
                {
                    var element = layer.LogicalLayer.Elements[key];
                    var paint = new AreaPaintEventArgs(new DefaultStylingContext(() => 100000, () => 1), key, element.Index, element.ParentPlacement);
                    Assert.True(analysis.OnAreaPaint(null, paint));
                    return ((SolidBrush)paint.Brush).Color.ToArgb();
                });
                Assert.Equal(new[] { Color.FromArgb(0, 128, 0), Color.FromArgb(255, 255, 64), Color.FromArgb(255, 128, 128) }.Select(c => c.ToArgb()), colours);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void BostonGridsTableauPageShowsItsColourMatrixWithinThePage()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-bostongrid");
            // Errors in a window's message handling reach Application.ThreadException, not the caller.
            var errors = new System.Collections.Generic.List<System.Exception>();
            System.Threading.ThreadExceptionEventHandler caught = (s, e) => errors.Add(e.Exception);
            System.Windows.Forms.Application.ThreadException += caught;
            try
            {
                // The Tableau page of the analysis's Eigenschaften, shown and widened.
                var analysis = Insert(doc, folder, out _, "Umsatz", "Kunden");
                var pages = PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                var page = pages.Single(p => p.Controls.Find("edit2dGrid2", true).Any());
                var tableau = page.Controls.Find("edit2dGrid2", true).Single();
                using (var form = new System.Windows.Forms.Form { Width = 500, Height = 700 })
                {
                    page.Dock = System.Windows.Forms.DockStyle.Fill;
                    form.Controls.Add(page);
                    form.Show();
                    System.Windows.Forms.Application.DoEvents();
                    form.Width += 50;
                    for (int i = 0; i < 50; i++)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    // The matrix fits the control and its cells are painted in the X classes' green, yellow and red.
                    Assert.True(tableau.PreferredSize.Width <= tableau.ClientSize.Width);
                    // It is scaled alike across and down (not stretched to the control's shape), its labels about the page's text height.
                    var grid = (Grid)((BriveVik.WindowlessComponents.WindowlessHostControl)tableau).Root.Childs[0];
                    float across = grid.CompositeTransform.Elements[0], down = grid.CompositeTransform.Elements[3];
                    Assert.InRange(across / down, 0.85f, 1.15f);
                    Assert.InRange(grid.Font.Size * down / page.Font.GetHeight(), 0.6f, 1.4f);
                    using (var shot = new System.Drawing.Bitmap(tableau.Width, tableau.Height))
                    {
                        using (var g = System.Drawing.Graphics.FromImage(shot))
                            g.CopyFromScreen(tableau.PointToScreen(System.Drawing.Point.Empty), System.Drawing.Point.Empty, shot.Size);
                        var pixels = Enumerable.Range(0, shot.Width * shot.Height).Select(i => shot.GetPixel(i % shot.Width, i / shot.Width)).ToArray();
                        Assert.Contains(pixels, c => c.G > 100 && c.R < 60 && c.B < 60);
                        Assert.Contains(pixels, c => c.R > 200 && c.G > 200 && c.B < 60);
                        Assert.Contains(pixels, c => c.R > 200 && c.G < 60 && c.B < 60);
                    }
                    form.Controls.Remove(page);
                }
                PropertyDialog.ReleasePropertyPages(pages);
                Assert.Empty(errors);
            }
            finally
            {
                System.Windows.Forms.Application.ThreadException -= caught;
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        static BostonGridFlaechenfaerbung Insert(EMDocument doc, string folder, out BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer layer, params string[] columns)
        {
            // Areas A, B, C with a value for each axis.
            layer = KopplungTests.SquaresAndTable(doc, folder, out _);
            File.WriteAllText(Path.Combine(folder, "Zahlen.csv"), "Gebiet;Umsatz;Kunden\nA;9;1\nB;55;50\nC;100;100\n");
            var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = Path.Combine(folder, "Zahlen.csv") };
            var table = new EMDataSource(doc.DataManager, provider) { Caption = "Zahlen" };
            table.AutoGenerateColumns();
            DocumentHelper.CreateNewDataSource(doc, table);

            // The wizard's data basis, then created, initialized and inserted as on Fertigstellen.
            var settings = new MapBasedAnalysisEditSettings { DataSource = table, PreselectedDataColumns = columns.Select(c => table.Columns[c]).ToArray() };
            settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
            var factory = new AnalyseFactory(doc) { AnalysisType = typeof(BostonGridFlaechenfaerbung) };
            var analysis = (BostonGridFlaechenfaerbung)factory.Create();
            factory.InitializeAnalysis(analysis, settings);
            factory.Insert(analysis);
            return analysis;
        }
    }
}
