using System.IO;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Providers;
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
                var layer = KopplungTests.SquaresAndTable(doc, folder, out _);
                File.WriteAllText(Path.Combine(folder, "Zahlen.csv"), "Gebiet;Umsatz;Kunden\nA;9;1\nB;55;50\nC;100;100\n");
                var table = new EMDataSource(doc.DataManager, new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = Path.Combine(folder, "Zahlen.csv") }) { Caption = "Zahlen" };
                table.AutoGenerateColumns();
                DocumentHelper.CreateNewDataSource(doc, table);

                // Created, initialized and inserted as on the wizard's Fertigstellen (which chooses no column), no page touched:
                // each axis takes the first number column.
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var factory = new AnalyseFactory(doc) { AnalysisType = typeof(BostonGridFlaechenfaerbung) };
                var analysis = (BostonGridFlaechenfaerbung)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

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
    }
}
