using System.IO;
using System.Linq;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class GraphanalyseLineWidthTests
    {
        [Fact]
        public void AGraphanalysesLineIsAsWideOnThePageAsItsClassInASmallExportOfAZoomedOutMap()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graphanalyse-breite");
            try
            {
                // Analysen > Graphanalyse > gebietsbezogen: lines A>B (4 + 6) and B>C (90), in one class of 0.3 cm.
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                var table = MultiColumnAnalysisTests.Table(doc, folder, "Beziehungen", "Von;Nach;Menge\nA;B;4\nA;B;6\nB;C;90\n");
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Von"] };
                settings.AnalyseGeocoderDefinition2 = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Nach"] };
                var impl = ((BriveVik.Maps.Analysis.Mapbased.Graphanalyse)MultiColumnAnalysisTests.Insert(doc, "Graphanalyse", "gebietsbezogen", settings)).GraphanalyseImplementation;
                Assert.Equal(0.3f, impl.GetObjectWidth(90.0), 3);

                // The map zoomed out, the page exported 800 px high (26.9 px/cm): each line 0.3 cm = 8 px wide.
                layer.GeographicArea.Zoom(4f);
                string png = Path.Combine(folder, "graph.png");
                doc.Export(png, doc.ActivePage.MapContainer.Zeichenflaeche, 800, 96);
                int colour = BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(impl.KlassifizierungFarbe.Analyse(90.0).farbe).ToArgb();
                using (var image = new System.Drawing.Bitmap(png))
                {
                    var widths = Enumerable.Range(0, image.Width).Select(x => Enumerable.Range(0, image.Height).Count(y => image.GetPixel(x, y).ToArgb() == colour)).Where(n => n > 0);
                    Assert.InRange(widths.GroupBy(n => n).OrderByDescending(g => g.Count()).First().Key, 7, 9);
                }
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
