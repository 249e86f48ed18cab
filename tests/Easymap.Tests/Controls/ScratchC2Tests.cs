using System.IO;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical;
using Xunit;
using Xunit.Abstractions;

namespace Easymap.Tests.Controls
{
    public class ScratchC2Tests
    {
        private readonly ITestOutputHelper output;
        public ScratchC2Tests(ITestOutputHelper output) { this.output = output; }
        [Fact]
        public void Pick()
        {
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-c2pick.geojson");
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,50],[8,50],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":2},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");
            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + path);
            var layer = (ShpLogicalLayer)map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            output.WriteLine(layer.GetType() + " " + layer.ParentPlacement + " licensed " + OgrBasePhysicalMap.IsLicensed);
            ((BriveVik.Maps.Providers.SpecialSupports.IHasSelectableKeyColumn)layer).KeyColumnName = "KEY";
            var sc = new BriveVik.Maps.Layout.Styles.StyleSizeConversion.DefaultStylingContext(() => 100000, () => 1);
            foreach (var p in new[] { new PointF(8.8f, 49f), new PointF(9.2f, 49f), new PointF(8.2f, 48.2f) })
            {
                var pr = layer.Pick(new BriveVik.Maps.Providers.SpecialSupports.PickArgs(p, sc, null, 0.001f, true));
                output.WriteLine(p + ": " + string.Join(",", pr.Cast<ILayerElement>().Select(x => x.Key)));
            }
            output.WriteLine("elements " + string.Join(",", layer.Elements.Cast<ILayerElement>().Select(x => x.Key)));
        }
    }
}
