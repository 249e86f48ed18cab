/*
 * Checks that SLD style definitions set on a GeoJSON-backed layer decide how its polygons are
 * painted, plus one caption check on a text style's edit surrogate. Each drawing test writes a
 * small GeoJSON file to the temp folder, opens it through the GeoJSON format as a physical map and
 * takes that map's one logical layer. It then sets an SLD document on the layer and draws it into
 * a 200 x 200 bitmap whose transform maps 8..10 degrees east and 48..50 north onto the pixels.
 * Results are read back as single pixel colours: rule filters, nested And/Or filters and scale
 * ranges each decide whether and in which colour a probe pixel is filled. The last test builds a
 * text style template by reflection and reads the display name its raw-mode surrogate gives one
 * property.
 */
using System.IO;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class SldStyleTests
    {
        /// <summary>
        /// Two rules on one layer: features whose KEY equals 1 are filled #FF0000, those with KEY 2
        /// #0000FF; the first test expects exactly these two colours at its probe pixels.
        /// </summary>
        private const string Sld = @"<StyledLayerDescriptor version=""1.0.0"" xmlns=""http://www.opengis.net/sld"" xmlns:ogc=""http://www.opengis.net/ogc"">
 <NamedLayer><Name>areas</Name><UserStyle><FeatureTypeStyle>
  <Rule><Name>Eins</Name>
   <ogc:Filter><ogc:PropertyIsEqualTo><ogc:PropertyName>KEY</ogc:PropertyName><ogc:Literal>1</ogc:Literal></ogc:PropertyIsEqualTo></ogc:Filter>
   <PolygonSymbolizer><Fill><CssParameter name=""fill"">#FF0000</CssParameter></Fill></PolygonSymbolizer></Rule>
  <Rule><Name>Zwei</Name>
   <ogc:Filter><ogc:PropertyIsEqualTo><ogc:PropertyName>KEY</ogc:PropertyName><ogc:Literal>2</ogc:Literal></ogc:PropertyIsEqualTo></ogc:Filter>
   <PolygonSymbolizer><Fill><CssParameter name=""fill"">#0000FF</CssParameter></Fill></PolygonSymbolizer></Rule>
 </FeatureTypeStyle></UserStyle></NamedLayer>
</StyledLayerDescriptor>";

        [Fact]
        public void SldRulesFillEachAreaOfTheLayerWithTheirColour()
        {
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-sld.geojson");
            // Two 1 x 2 degree squares side by side, KEY 1 at 8..9 east and KEY 2 at 9..10 east,
            // both 48..50 north; together they fill the drawn extent.
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,50],[8,50],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":2},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");
            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + path);
            // Single() throws unless the file yields exactly one physical layer; the first logical
            // layer of it is the one styled and drawn.
            var layer = (ShpLogicalLayer)map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();

            // What the layer command "Darstellungsvorlage laden" does with the chosen file.
            layer.SetSldStyleDefinition(Sld);

            // The 200 pixels span the 2 degrees at 100 pixels each: pixel (80,100) is (80+800)/100
            // = 8.8 east and (5000-100)/100 = 49 north, inside KEY 1; pixel (120,100) is 9.2 east,
            // inside KEY 2.
            IBitmap bitmap = WinformsFactory.Default.CreateBitmap(200, 200);
            using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
            {
                // A white background, so pixels that no rule fills stay white, which the scale
                // test reads as not drawn.
                g.Clear(Color.White);
                // Degrees to pixels: x from 8..10, y from 50..48 (north up); the layer's coordinates are degrees,
                // about 1/111000 of them to a metre (with 1 the outlines were drawn 0.7 degrees wide).
                g.Transform = new Matrix(100f, 0f, 0f, -100f, -800f, 5000f);
                // The first function gives the scale denominator, 1:100000 here; the scale test
                // passes its own value through the same slot.
                layer.Draw(new DrawArgs(g, new DefaultStylingContext(() => 100000, () => 1 / 111000.0)));
            }

            // Points in the middle third of the extent (x 67..133), which a file map without the OGR licence paints.
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(80, 100).ToArgb());
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel(120, 100).ToArgb());
        }

        [Fact]
        public void AnAndFilterAroundAnOrFilterPaintsOnlyTheAreasMatchingBoth()
        {
            // A file name of its own, so this test never reads the squares another test wrote.
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-sld-andor.geojson");
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,50],[8,50],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":2},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");
            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + path);
            var layer = (ShpLogicalLayer)map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();

            // KEY = 1 and (KEY = 1 or KEY = 2): only the first area.
            layer.SetSldStyleDefinition(@"<StyledLayerDescriptor version=""1.0.0"" xmlns=""http://www.opengis.net/sld"" xmlns:ogc=""http://www.opengis.net/ogc"">
 <NamedLayer><Name>areas</Name><UserStyle><FeatureTypeStyle>
  <Rule><Name>Eins</Name>
   <ogc:Filter><ogc:And>
    <ogc:PropertyIsEqualTo><ogc:PropertyName>KEY</ogc:PropertyName><ogc:Literal>1</ogc:Literal></ogc:PropertyIsEqualTo>
    <ogc:Or>
     <ogc:PropertyIsEqualTo><ogc:PropertyName>KEY</ogc:PropertyName><ogc:Literal>1</ogc:Literal></ogc:PropertyIsEqualTo>
     <ogc:PropertyIsEqualTo><ogc:PropertyName>KEY</ogc:PropertyName><ogc:Literal>2</ogc:Literal></ogc:PropertyIsEqualTo>
    </ogc:Or>
   </ogc:And></ogc:Filter>
   <PolygonSymbolizer><Fill><CssParameter name=""fill"">#FF0000</CssParameter></Fill></PolygonSymbolizer></Rule>
 </FeatureTypeStyle></UserStyle></NamedLayer>
</StyledLayerDescriptor>");

            IBitmap bitmap = WinformsFactory.Default.CreateBitmap(200, 200);
            using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
            {
                g.Clear(Color.White);
                g.Transform = new Matrix(100f, 0f, 0f, -100f, -800f, 5000f);
                layer.Draw(new DrawArgs(g, new DefaultStylingContext(() => 100000, () => 1 / 111000.0)));
            }

            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(80, 100).ToArgb());
            // No rule covers KEY 2, so only red is ruled out for the second square; the test
            // leaves open what else may be drawn there.
            Assert.NotEqual(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(120, 100).ToArgb());
        }

        [Fact]
        public void ASldRuleWithAScaleRangeFillsTheAreasOnlyInsideIt()
        {
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-sld-scale.geojson");
            // One square 8..10 by 48..50 covering the whole bitmap, so the centre pixel (100,100),
            // at 9 east and 49 north, lies inside it.
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[10,48],[10,50],[8,50],[8,48]]]}}]}");
            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + path);
            var layer = (ShpLogicalLayer)map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            layer.SetSldStyleDefinition(@"<StyledLayerDescriptor version=""1.0.0"" xmlns=""http://www.opengis.net/sld"">
 <NamedLayer><Name>areas</Name><UserStyle><FeatureTypeStyle>
  <Rule><Name>Mittel</Name><MinScaleDenominator>50000</MinScaleDenominator><MaxScaleDenominator>200000</MaxScaleDenominator>
   <PolygonSymbolizer><Fill><CssParameter name=""fill"">#FF0000</CssParameter></Fill></PolygonSymbolizer></Rule>
 </FeatureTypeStyle></UserStyle></NamedLayer>
</StyledLayerDescriptor>");
            // Zoom-dependent details on, as the layer's "Maßstabsabhängige Darstellung" sets it.
            layer.UseZoomdependentDetails = true;

            // Draws the layer afresh at the given scale denominator onto a new white bitmap and
            // returns the centre pixel's ARGB, so each scale is judged on its own drawing.
            System.Func<double, int> centre = scale =>
            {
                IBitmap bitmap = WinformsFactory.Default.CreateBitmap(200, 200);
                using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
                {
                    g.Clear(Color.White);
                    g.Transform = new Matrix(100f, 0f, 0f, -100f, -800f, 5000f);
                    layer.Draw(new DrawArgs(g, new DefaultStylingContext(() => scale, () => 1 / 111000.0)));
                }
                return bitmap.GetPixel(100, 100).ToArgb();
            };

            // 1:100000 lies in the rule's range 1:50000 to 1:200000, 1:10000 does not.
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), centre(100000));
            // 10000 is below the rule's MinScaleDenominator of 50000, so the rule does not apply
            // and the centre keeps the cleared white.
            Assert.Equal(Color.White.ToArgb(), centre(10000));
        }

        [Fact]
        public void TheTextStylesVerticalAlignmentInRawModeHasItsOwnCaption()
        {
            // The template type is reached by name through the assembly that defines
            // IEditSurrogateProvider, and CreateInstance with true allows its non-public
            // parameterless constructor.
            var provider = (BriveVik.Maps.Layout.Styles.UI.IEditSurrogateProvider)System.Activator.CreateInstance(typeof(BriveVik.Maps.Layout.Styles.UI.IEditSurrogateProvider).Assembly
                .GetType("BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.TextStyleTemplate"), true);
            object surrogate = provider.GetEditSurrogate(new BriveVik.Maps.Layout.Styles.UI.EditSurrogateArgs(null));
            // ShowFriendly is set by reflection on the surrogate's runtime type; false selects the
            // raw view whose captions the test reads.
            surrogate.GetType().GetProperty("ShowFriendly").SetValue(surrogate, false);

            // TypeDescriptor honours any custom descriptor the surrogate supplies, so DisplayName
            // is the caption a property grid would show.
            var properties = System.ComponentModel.TypeDescriptor.GetProperties(surrogate);

            Assert.Equal("Vertikale Ausrichtung", properties["VerticalAlignmentExpression"].DisplayName);
        }
    }
}
