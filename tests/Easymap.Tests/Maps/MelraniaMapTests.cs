using System.IO;
using System.Linq;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SpecialSupports;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class MelraniaMapTests
    {
        [Fact]
        public void MapBuiltFromGeoJsonAreasIsSavedAndLoadedBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-melrania");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, "areas.geojson");
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":2},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");
            var source = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            source.Open("Provider=GEOJSON;DSN=" + json);
            ILogicalLayer areas = source.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            // The engine keys its areas by number.
            ((IHasSelectableKeyColumn)areas).KeyColumnName = "KEY";

            string map = Path.Combine(folder, "areas.melrania");
            using (var creator = (BaseFileBasedPhysicalMapCreator)MelraniaFileFormat.Instance.CreateMapCreator(new MapCreatorCreationArgs(new System.ComponentModel.Design.ServiceContainer())))
            {
                creator.Filename = map;
                creator.AddLayer(areas);
                creator.AddLayersComplete();
                creator.Create(new PhysicalMapCreationArgs());
            }

            IPhysicalMap loaded = MelraniaFileFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            loaded.Open("Provider=MELRANIA;DSN=" + map);
            ILogicalLayer loadedAreas = loaded.PhysicalLayers.SelectMany(p => p.GetLogicalLayers(EnumerateLogicalLayerArgs.Default)).First();
            Assert.Equal(2u, loadedAreas.Elements.Count);
        }
    }
}
