using System.IO;
using System.Linq;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class GraphanalyseTabTests
    {
        [Fact]
        public void TheGraphanalysesTabListsItsSettingsByTheirGermanNames()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graphanalyse-tab");
            try
            {
                // Analysen > Graphanalyse > gebietsbezogen on squares and a table of pairs Von;Nach;Menge.
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                var table = MultiColumnAnalysisTests.Table(doc, folder, "Beziehungen", "Von;Nach;Menge\nA;B;4\nA;B;6\nB;C;90\n");
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Von"] };
                settings.AnalyseGeocoderDefinition2 = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Nach"] };
                var analysis = MultiColumnAnalysisTests.Insert(doc, "Graphanalyse", "gebietsbezogen", settings);

                // Eigenschaften: the analysis's own tab shows the line settings under their German names, none under Misc.
                var pages = PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                var rows = pages.OfType<BriveVik.Common.Controls.Wizard.Special.PageProperties>().SelectMany(MultiColumnAnalysisTests.All).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>()
                    .SelectMany(g => g.GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>()).Select(i => i.PropertyDescriptor).ToList();
                Assert.Equal(new[] { "Anfang", "Art", "Ausgangswinkel", "Darstellungsbedingung", "Ende", "Schattenabstand", "Schattenfarbe" }, rows.Select(p => p.DisplayName).OrderBy(n => n));
                Assert.DoesNotContain(rows, p => p.Category == "Misc");
                PropertyDialog.ReleasePropertyPages(pages);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
