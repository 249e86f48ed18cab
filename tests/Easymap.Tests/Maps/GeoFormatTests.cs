using System.IO;
using System.Linq;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SpecialSupports;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class GeoFormatTests
    {
        [Fact]
        public void GeoJsonFileOpensWithItsLayerAndBounds()
        {
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-areas.geojson");
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");

            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + path);

            Assert.True(map.IsOpen);
            Assert.Single(map.PhysicalLayers);
            var bounds = map.Bounds;
            Assert.Equal(8, bounds.Left, 3);
            Assert.Equal(10, bounds.Right, 3);
            ILogicalLayer areas = map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            Assert.Equal(2u, areas.Elements.Count);
            ((IHasSelectableKeyColumn)areas).KeyColumnName = "KEY";
            Assert.EndsWith(" B", areas.Elements["B"].ToString());
        }
    }
}
