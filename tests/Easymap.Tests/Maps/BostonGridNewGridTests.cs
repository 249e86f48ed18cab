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
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class BostonGridNewGridTests
    {
        [Fact]
        public void ANewBostonGridPaintsEachAreaInTheColourOfItsClassCombinationAtOnce()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-bostongrid-new");
            try
            {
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
        public void TableauPageDrawsItsMatrixInItsProportionsWithLabelsTheSizeOfThePagesTexts()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-bostongrid-tableau");
            try
            {
                // The Tableau page of the new grid's Eigenschaften, shown.
                var pages = PropertyDialog.GetPropertyPagesForSingle(Insert(doc, folder, out _), null, null).ToArray();
                var page = pages.Single(p => p.Controls.Find("edit2dGrid2", true).Any());
                var tableau = (BriveVik.WindowlessComponents.WindowlessHostControl)page.Controls.Find("edit2dGrid2", true).Single();
                using (var form = new System.Windows.Forms.Form { Width = 550, Height = 700 })
                {
                    page.Dock = System.Windows.Forms.DockStyle.Fill;
                    form.Controls.Add(page);
                    form.Show();
                    for (int i = 0; i < 50; i++)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    // The matrix is scaled alike across and down (not stretched to the control's shape), its labels about the page's text height.
                    var grid = (Grid)tableau.Root.Childs[0];
                    float across = grid.CompositeTransform.Elements[0], down = grid.CompositeTransform.Elements[3];
                    Assert.InRange(across / down, 0.85f, 1.15f);
                    Assert.InRange(grid.Font.Size * down / page.Font.GetHeight(), 0.6f, 1.4f);
                    form.Controls.Remove(page);
                }
                PropertyDialog.ReleasePropertyPages(pages);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Squares A-C with a table of two number columns; the grid created, initialized and inserted as on the wizard's Fertigstellen
        // (which chooses no column: each axis takes the first number column), no page touched.
        static BostonGridFlaechenfaerbung Insert(EMDocument doc, string folder, out GeographicLayer layer)
        {
            layer = KopplungTests.SquaresAndTable(doc, folder, out _);
            File.WriteAllText(Path.Combine(folder, "Zahlen.csv"), "Gebiet;Umsatz;Kunden\nA;9;1\nB;55;50\nC;100;100\n");
            var table = new EMDataSource(doc.DataManager, new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = Path.Combine(folder, "Zahlen.csv") }) { Caption = "Zahlen" };
            table.AutoGenerateColumns();
            DocumentHelper.CreateNewDataSource(doc, table);
            var settings = new MapBasedAnalysisEditSettings { DataSource = table };
            settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
            var factory = new AnalyseFactory(doc) { AnalysisType = typeof(BostonGridFlaechenfaerbung) };
            var analysis = (BostonGridFlaechenfaerbung)factory.Create();
            factory.InitializeAnalysis(analysis, settings);
            factory.Insert(analysis);
            return analysis;
        }
    }
}
