/*
 * Tests reading and writing geodata through the OGR-based formats and exporting a layer. Most
 * tests write a small GeoJSON FeatureCollection of rectangles into the temp folder and open it
 * with GeoJsonFormat through a connection string of provider name and DSN path. They then inspect
 * the first logical layer of the single physical layer: element counts, lookup by FID or by a
 * chosen key column, offered key columns, the first-elements range, and refusal of another map.
 * Others write the areas back as a shapefile through ShpFormat's creator, or export a document
 * layer with its Kartenexport command into several file types.
 */
using System.IO;
using System.Linq;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SpecialSupports;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class GeoFormatTests
    {
        [Fact]
        public void GeoJsonAreasAreReadAndWrittenBackAsShapefile()
        {
            // WriteAllText overwrites the file, so a run never reads data left from an earlier
            // one.
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-areas.geojson");
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");

            // The map is created unopened; Open takes the provider name and the file path from the
            // connection string.
            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + path);

            Assert.True(map.IsOpen);
            Assert.Single(map.PhysicalLayers);
            // A spans x 8 to 9 and B spans 9 to 10, so Left is 8 and Right is 10, compared to 3
            // decimal places.
            var bounds = map.Bounds;
            Assert.Equal(8, bounds.Left, 3);
            Assert.Equal(10, bounds.Right, 3);
            ILogicalLayer areas = map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            // Element counts and FIDs are unsigned, hence 2u and 1u.
            Assert.Equal(2u, areas.Elements.Count);
            // Without a key column the FID is each area's key.
            Assert.Equal(1u, areas.Elements.IndexToKey(1));
            // The cast to object passes 1u as a key, which finds the second feature, FID 1, at
            // index 1.
            Assert.Equal(1u, areas.Elements[(object)1u].Index);
            ((IHasSelectableKeyColumn)areas).KeyColumnName = "KEY";
            Assert.EndsWith(" B", areas.Elements["B"].ToString());

            // Written back as a shapefile through the format's creator, then read again through the OGR wrapper.
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-shp");
            // The folder is deleted and recreated so the creator writes into an empty folder.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            string shp = Path.Combine(folder, "areas.shp");
            // The creator is used in this order: file name, layers, AddLayersComplete, then
            // Create. The using block disposes it before the file is reopened.
            using (var creator = (BaseFileBasedPhysicalMapCreator)ShpFormat.Instance.CreateMapCreator(new MapCreatorCreationArgs(new System.ComponentModel.Design.ServiceContainer())))
            {
                creator.Filename = shp;
                creator.AddLayer(areas);
                creator.AddLayersComplete();
                creator.Create(new PhysicalMapCreationArgs());
            }
            // Reopened through the SHP provider to check that both areas and the right bound of 10
            // survived the round trip.
            var copy = (OgrBasePhysicalMap)ShpFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            copy.Open("Provider=SHP;DSN=" + shp);
            ILogicalLayer copied = copy.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            Assert.Equal(2u, copied.Elements.Count);
            Assert.Equal(10, copy.Bounds.Right, 3);
        }

        [Fact]
        public void ALayerSwitchedToItsFirstElementsCountsEachAreaOnce()
        {
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-first-elements.geojson");
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");

            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + path);
            // The cast relies on the GeoJSON layer being read as a ShpLogicalLayer; a different
            // type would throw InvalidCastException here.
            var areas = (BriveVik.Maps.Providers.SHP.Layer.ShpLogicalLayer)map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            // Reading Count first indexes both areas before the range is switched.
            Assert.Equal(2u, areas.Elements.Count);
            // The areas already indexed (and read) are not indexed again when only the first elements are to be listed.
            areas.LayerElementsRange = LayerElementsRanges.FirstLayerElements;
            Assert.Equal(2u, areas.Elements.Count);
        }

        [Fact]
        public void AnAreaOfALayerSwitchedToItsFirstElementsIsFoundByItsKey()
        {
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-first-elements-key.geojson");
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}");

            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + path);
            var areas = (BriveVik.Maps.Providers.SHP.Layer.ShpLogicalLayer)map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            areas.LayerElementsRange = LayerElementsRanges.FirstLayerElements;
            // Without a key column the FID is the key.
            Assert.Equal(0u, areas.Elements[(object)0u].Index);
        }

        // A map of the same kind and system but without a layer of the layer's name is refused, and the layer keeps its
        // map (it was left without one).
        [Fact]
        public void ALayerKeepsItsMapWhenTheNewMapHasNoLayerOfItsName()
        {
            // The same content goes into two files, and each file is opened as a separate map.
            string json = @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}";
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-placemap.geojson");
            string other = Path.Combine(Path.GetTempPath(), "easymap-test-placemap-other.geojson");
            File.WriteAllText(path, json);
            File.WriteAllText(other, json);

            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + path);
            var otherMap = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            otherMap.Open("Provider=GEOJSON;DSN=" + other);
            var areas = (BriveVik.Maps.Providers.SHP.Layer.ShpLogicalLayer)map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            // ThrowsAny accepts any exception type, derived ones included.
            Assert.ThrowsAny<System.Exception>(() => areas.PhysicalMap = otherMap);
            // After the refused assignment the layer still has a map.
            Assert.NotNull(areas.PhysicalMap);
        }

        // The empty feature ID has neither a FID nor a key, so it is not taken for one with valid content (it was).
        [Fact]
        public void AnEmptyFeatureIdHasNoValidContent()
        {
            Assert.False(FeatureID.HasValidContent(FeatureID.Empty));
        }

        [Fact]
        public void AColumnWithRepeatedOrMissingValuesIsNotOfferedAsKeyColumn()
        {
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-keycolumns.geojson");
            // NR is 1, 2, 3; KEY is A, B, A; NOTE is null in the second feature.
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""NR"":1,""KEY"":""A"",""NOTE"":""x""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""NR"":2,""KEY"":""B"",""NOTE"":null},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}},
 {""type"":""Feature"",""properties"":{""NR"":3,""KEY"":""A"",""NOTE"":""y""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[10,48],[11,48],[11,49],[10,49],[10,48]]]}}]}");

            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + path);
            ILogicalLayer areas = map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();

            // "A" comes twice, though not in neighbouring rows, and NOTE has a missing value.
            Assert.Equal(new[] { "NR" }, ((IHasSelectableKeyColumn)areas).AvalailableKeyColumnNames.ToArray());
        }

        [Fact]
        public void ALayerIsExportedByItsCommandIntoTheFileItsExtensionNames()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-layerexport");
            try
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
                Directory.CreateDirectory(folder);
                string json = Path.Combine(folder, "squares.json");
                File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
                // Inserts the GeoJSON file as a geographic layer into the active page's
                // Zeichenflaeche; the factory's result must be true.
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory { ConnectionString = "Provider=GEOJSON;DSN=" + json, Document = doc }.CreateAndInsert(doc.ActivePage.MapContainer.Zeichenflaeche));
                // The first layer whose logical layer holds areas is the one exported.
                var layer = doc.NodeManager.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(false).First(l => l.LogicalLayer is ILogicalAreaLayer);

                // The layer's command "Kartenexport" from its menu, with the file chosen (as its file dialog or the command line chooses it).
                System.Type type = typeof(BriveVik.Easymap.App.EMApplication).Assembly.GetType("BriveVik.Easymap.App.Export.Kartenexport.EMCommandExportGeographicLayer");
                // The command type is found by name, and Single requires exactly one command of it
                // in the layer's menu.
                var command = layer.Commands.Cast<BriveVik.Common.CommandSupport.Command>().Single(c => c.GetType() == type);
                foreach (string name in new[] { "areas.shp", "areas.kml", "areas.gpkg", "areas.geojson" })
                {
                    string file = Path.Combine(folder, name);
                    // The creator is chosen from the extension; the next line then sets the target
                    // file on that same creator.
                    type.GetMethod("SetPhysicalMapCreatorByFilename").Invoke(command, new object[] { file });
                    ((IFileBasedPhysicalMapCreator)type.GetProperty("PhysicalMapCreator").GetValue(command)).Filename = file;
                    // The task is waited on synchronously, so the file exists before it is
                    // reopened.
                    command.ExecuteAsync().GetAwaiter().GetResult();
                    // The provider name derived from the file name selects the format used to read
                    // the export back, so each extension is read by its own format.
                    var format = PhysicalMapFactory.GetGeoDataFormat(PhysicalMapFactory.GetProviderNameFromFilename(doc, file));
                    var copy = (OgrBasePhysicalMap)format.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
                    copy.Open("Provider=" + format.Name + ";DSN=" + file);
                    // Each exported file must hold both squares.
                    Assert.Equal(2u, copy.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First().Elements.Count);
                }
                // The representative point's coordinates are exported under their German names.
                Assert.Contains("\"Rechtswert\":", File.ReadAllText(Path.Combine(folder, "areas.geojson")));
                // A .melrania file is created by the MELRANIA format; its export needs the feature "Kartenexport MELRANIA",
                // which the licence here does not hold.
                type.GetMethod("SetPhysicalMapCreatorByFilename").Invoke(command, new object[] { Path.Combine(folder, "areas.melrania") });
                // After the .melrania name is set, the chosen creator is the MELRANIA one.
                Assert.IsType<BriveVik.Maps.Providers.MELRANIA.Physical.Creation.MelraniaBasedPhysicalMapCreator>(type.GetProperty("PhysicalMapCreator").GetValue(command));
                // Enabled is read only after Update(null), which re-evaluates the command with the
                // MELRANIA creator set.
                command.Update(null);
                Assert.False(command.Enabled);
            }
            finally
            {
                // Only the document is closed here; the export folder is cleared at the start of
                // the next run instead.
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }
    }
}
