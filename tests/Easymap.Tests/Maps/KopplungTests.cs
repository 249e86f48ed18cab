using System.IO;
using System.Linq;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.RowState;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class KopplungTests
    {
        // A document with a GeoJSON layer of three squares (property KEY = A/B/C) inserted as the program inserts a
        // map (its layer factory, whose key-column page takes the detected key column), and a table "Gebiete".
        internal static GeographicLayer SquaresAndTable(EMDocument doc, string folder, out EMDataSource table, string rows = "Gebiet;Umsatz\nA;9\nB;55\nC;100\n", string[] areas = null)
        {
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, "Quadrate.geojson");
            string feature = "{{\"type\":\"Feature\",\"properties\":{{\"KEY\":\"{0}\"}},\"geometry\":{{\"type\":\"Polygon\",\"coordinates\":[[[{1},48],[{2},48],[{2},49],[{1},49],[{1},48]]]}}}}";
            File.WriteAllText(json, "{\"type\":\"FeatureCollection\",\"features\":[" + string.Join(",", (areas ?? new[] { "A", "B", "C" }).Select((key, i) => string.Format(feature, key, 8 + i, 9 + i))) + "]}");
            var factory = new EMGeographicLayerFactory { ConnectionString = "Provider=GEOJSON;DSN=" + json, Document = doc };
            Assert.True(factory.CreateAndInsert(doc.ActivePage.MapContainer.Zeichenflaeche));

            string csv = Path.Combine(folder, "Gebiete.csv");
            File.WriteAllText(csv, rows);
            var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
            provider.Filename = csv;
            table = new EMDataSource(doc.DataManager, provider) { Caption = "Gebiete" };
            table.AutoGenerateColumns();
            DocumentHelper.CreateNewDataSource(doc, table);
            return doc.NodeManager.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is ILogicalAreaLayer);
        }

        [Fact]
        public void LinkedTableRowSelectsTheAreaWithItsKey()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-kopplung");
            try
            {
                var layer = SquaresAndTable(doc, folder, out EMDataSource table);
                // The link as the coupling dialog's Finish adds it; a second Finish adds none, and the dialog lists it.
                for (int i = 0; i < 2; i++)
                    KopplungHelper.AddKopplung(doc, new StructuralKopplungDefinition { DataSource = table, BoundColumn = table.Columns["Gebiet"], SampleStructure = layer.LogicalLayer });
                var link = KopplungHelper.GetAllKopplungDefinitions(doc).Single();
                Assert.Same(layer.LogicalLayer, link.SampleStructure);

                // Row B selected in the table: area B of the map layer is selected.
                doc.RowStateManager.SetRowState(table, table[1], RowStateValue.True(RowStateType.Select));
                Assert.True(layer.GetVChild("B").Selected);
                Assert.False(layer.IsVChildGenerated("A") && layer.GetVChild("A").Selected);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ALinkWhoseKeysAllMatchTheLayerIsRatedGood()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-kopplungsguete");
            try
            {
                var layer = SquaresAndTable(doc, folder, out EMDataSource table);
                // Every row's key names an area of the layer and every area has its row: the match light is green.
                var link = new StructuralKopplungDefinition { DataSource = table, BoundColumn = table.Columns["Gebiet"], SampleStructure = layer.LogicalLayer };
                Assert.Equal(RowValuesMatchQualities.Gut, KopplungHelper.GetMatchingQuality(link, doc.MatchCalculator));
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LinkChoiceOfTheTableNamesTheLinkByItsLayer()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-kopplungwahl");
            try
            {
                var layer = SquaresAndTable(doc, folder, out EMDataSource table);
                KopplungHelper.AddKopplung(doc, new StructuralKopplungDefinition { DataSource = table, BoundColumn = table.Columns["Gebiet"], SampleStructure = layer.LogicalLayer });

                // The table and its link as the territory optimisation's data page offers them.
                using (var selector = new BriveVik.Easymap.App.Kopplung.UI.TableKopplungSelector())
                {
                    selector.EditController = new BriveVik.Easymap.App.Kopplung.EditController.DefaultEditDataLayerController(doc, BriveVik.Easymap.Controls.Kopplung.EditController.AnalyseGeocoderDefinitionRanges.Disallow, BriveVik.Easymap.Controls.Kopplung.EditController.KopplungTypes.StructureKeyMatch);
                    selector.DataSource = table;
                    var combo = (System.Windows.Forms.ComboBox)selector.Controls["comboKopplung"];
                    Assert.NotNull(selector.KopplungDefinition);
                    Assert.StartsWith(layer.Caption, combo.GetItemText(combo.SelectedItem));
                }
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // A filtered controller that allows the link filter hands out its own link controller with the filter allowed,
        // and the document's link controller, shared by the other dialogs, keeps its own setting (it was changed for good).
        [Fact]
        public void AFilteredControllersLinkFilterLeavesTheDocumentsLinkControllerAsItWas()
        {
            var doc = HierarchyTests.NewDocument();
            try
            {
                var inner = new BriveVik.Easymap.App.Kopplung.EditController.DefaultEditDataLayerController(doc, BriveVik.Easymap.Controls.Kopplung.EditController.AnalyseGeocoderDefinitionRanges.Disallow, BriveVik.Easymap.Controls.Kopplung.EditController.KopplungTypes.StructureKeyMatch);
                var filtered = new BriveVik.Easymap.Controls.Kopplung.EditController.FilteredEditingController(inner) { AllowKopplungFilter = true };
                Assert.True(filtered.KopplungController.AllowKopplungFilter);
                Assert.False(inner.KopplungController.AllowKopplungFilter);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }
    }
}
