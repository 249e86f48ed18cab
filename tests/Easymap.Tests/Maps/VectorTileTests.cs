/*
 * Checks the vector tile path from protobuf bytes to parsed features and back. Tiles are built
 * with the Mapbox.Vector.Tile model, serialized with protobuf-net into a MemoryStream, rewound,
 * and read by VectorTileParser or VectorTileReader. Other tests write geometry with
 * GeometryWriter, export a drawn path through PBFImageFormat and read it back, and render or
 * hit-test tiles with a Renderer whose Mapbox GL style is parsed from JSON text. The rest evaluate
 * a style expression and the inverse of a quad interpolation directly, with no tile involved.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.Maps.VectorTiles.Graphics;
using BriveVik.Maps.VectorTiles.IO;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;
using BriveVik.WindowlessComponents.Special.VectorTiles.ImageFormats.Internal;
using Mapbox.Vector.Tile;
using ProtoBuf;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class VectorTileTests
    {
        [Fact]
        public void PolygonFeatureIsDecodedWithItsAttributes()
        {
            // One layer with one square: MoveTo(10,10), LineTo +90,0 / 0,+90 / -90,0, ClosePath (vector tile 2.1 encoding).
            var layer = new Tile.Layer { Name = "areas", Extent = 4096 };
            layer.Keys.Add("KEY");
            layer.Values.Add(new Tile.Value { StringValue = "A" });
            var feature = new Tile.Feature { Id = 7, Type = Tile.GeomType.Polygon };
            // Tags are index pairs into Keys and Values, so the pair 0,0 gives the feature the
            // attribute KEY = A.
            feature.Tags.AddRange(new uint[] { 0, 0 });
            // Each command word is id | count << 3: 9 is MoveTo with 1 point, 26 is LineTo with 3
            // and 15 is ClosePath with 1. Parameters are zigzag-encoded deltas, so 20 becomes 10,
            // 180 becomes 90 and 179 becomes -90.
            feature.Geometry.AddRange(new uint[] { 9, 20, 20, 26, 180, 0, 0, 180, 179, 0, 15 });
            layer.Features.Add(feature);
            var tile = new Tile();
            tile.Layers.Add(layer);
            var stream = new MemoryStream();
            Serializer.Serialize(stream, tile);
            // The parser reads from the stream's current position, and Serialize leaves that
            // position at the end.
            stream.Position = 0;

            var parsed = VectorTileParser.Parse(stream).Single();

            Assert.Equal("areas", parsed.Name);
            VectorTileFeature area = parsed.VectorTileFeatures.Single();
            // The numeric feature id comes back as its decimal string.
            Assert.Equal("7", area.Id);
            Assert.Equal(Tile.GeomType.Polygon, area.GeometryType);
            Assert.Equal("A", area.Attributes.Single(a => a.Key == "KEY").Value);
            var ring = area.Geometry.Single();
            // (100,100) is the third corner, 10+90 on both axes. A minimum X of 10 shows the first
            // MoveTo delta was taken from the origin.
            Assert.Contains(ring, c => c.X == 100 && c.Y == 100);
            Assert.Equal(10, ring.Min(c => c.X));
        }

        [Fact]
        public void PolygonRingWrittenToATileReadsBackClosed()
        {
            // A square of four corners, as the vector tile export writes a polygon ring.
            var ring = new List<Coordinate> { new Coordinate { X = 10, Y = 10 }, new Coordinate { X = 100, Y = 10 },
                new Coordinate { X = 100, Y = 100 }, new Coordinate { X = 10, Y = 100 } };

            List<uint> geometry = GeometryWriter.ConvertGeometry(ring, Tile.GeomType.Polygon);
            List<Coordinate> read = GeometryParser.ParseGeometry(geometry, Tile.GeomType.Polygon).Single();

            // Four corners come back as five coordinates, because the ClosePath written for the
            // ring is read as a return to the first corner (10,10).
            Assert.Equal(5, read.Count);
            Assert.Equal(10, read[4].X);
            Assert.Equal(10, read[4].Y);
        }

        [Fact]
        public void AFilledAreaWithAHoleIsExportedToATileAsOneShellWithItsHole()
        {
            // A square with a square hole, filled as one path on a map layer of a 256 by 256 vector tile export.
            var format = new BriveVik.WindowlessComponents.Special.VectorTiles.ImageFormats.PBFImageFormat { Size = new BriveVik.Drawing.Size(256, 256) };
            // SaveToStream exports what this handler draws. The Action=BeginDraw and
            // Action=EndDraw metafile comments around the fill mark where the map layer starts and
            // ends.
            format.Draw += (s, e) =>
            {
                e.Graphics.AddMetafileComment(System.Text.Encoding.Unicode.GetBytes("Action=BeginDraw;Caption=areas;Class=GeographicLayer"));
                var path = e.Graphics.DrawingFactory.CreateGraphicsPath();
                path.AddRectangle(new BriveVik.Drawing.RectangleF(20, 20, 200, 200));
                // The inner rectangle lies wholly inside the outer one (80..140 within 20..220),
                // so within one filled path it forms a hole.
                path.AddRectangle(new BriveVik.Drawing.RectangleF(80, 80, 60, 60));
                e.Graphics.FillPath(new BriveVik.Drawing.SolidBrush(BriveVik.Drawing.Color.Green), path);
                e.Graphics.AddMetafileComment(System.Text.Encoding.Unicode.GetBytes("Action=EndDraw;Caption=areas;Class=GeographicLayer"));
            };
            var stream = new MemoryStream();

            format.SaveToStream(stream);

            stream.Position = 0;
            // Single() on the layer and on its features requires the whole path to be exported as
            // exactly one feature.
            List<List<Coordinate>> rings = VectorTileParser.Parse(stream).Single().VectorTileFeatures.Single().Geometry;
            // Classify groups rings into polygons. One group of two rings is the shell with its
            // hole, whereas two groups would mean the hole had been written as a separate area.
            Assert.Equal(2, ClassifyRings.Classify(rings).Single().Count);
        }

        [Fact]
        public void TheCentreOfATilesDestinationQuadMapsBackToTheTileCentre()
        {
            // A click on the centre of the drawn tile lies on both diagonals of its quad.
            (double m, double n) = BriveVik.Common.Geometry.BilinearInterpolationF.InverseInterpolate(new BriveVik.Drawing.PointF(50, 50),
                new BriveVik.Drawing.PointF(0, 0), new BriveVik.Drawing.PointF(100, 0), new BriveVik.Drawing.PointF(100, 100), new BriveVik.Drawing.PointF(0, 100));

            // (50,50) is the middle of the 100 by 100 quad, so both parameters are 0.5, checked to
            // six decimals.
            Assert.Equal(0.5, m, 6);
            Assert.Equal(0.5, n, 6);
        }

        [Fact]
        public void AClickBesideALineWhoseWidthComesFromItsPropertiesHitsTheLine()
        {
            // A road across the middle of the tile, 20 wide by its property "w"; the tile is drawn 256 by 256 and clicked 5 below the road.
            var layer = new Tile.Layer { Name = "roads", Extent = 4096 };
            layer.Keys.Add("w");
            layer.Values.Add(new Tile.Value { IntValue = 20 });
            var feature = new Tile.Feature { Id = 1, Type = Tile.GeomType.LineString };
            feature.Tags.AddRange(new uint[] { 0, 0 });
            // Zigzag 0 and 4096 give MoveTo(0,2048), then 10 is one LineTo by +4096,0 (zigzag
            // 8192). The result is a horizontal line across the full 4096 extent at half height.
            feature.Geometry.AddRange(new uint[] { 9, 0, 4096, 10, 8192, 0 });
            layer.Features.Add(feature);
            var tile = new Tile();
            tile.Layers.Add(layer);
            var stream = new MemoryStream();
            Serializer.Serialize(stream, tile);
            var renderer = new Renderer
            {
                StyleGenerator = MapBoxStyleGenerator.FromJSONAsText("{\"version\":8,\"layers\":[{\"id\":\"roads\",\"type\":\"line\",\"source-layer\":\"roads\",\"paint\":{\"line-width\":[\"get\",\"w\"]}}]}"),
                StyleTypeFilter = BriveVik.Maps.Layout.Styles.StyleSet.StyleTypes.Line
            };
            var context = new RenderContext { ZoomLevel = new Zoom(10), Maßstab = 1, OutputScale = new BriveVik.Drawing.SizeF(1, 1) };
            // At 256 pixels per 4096 units, the line lies at y = 2048 / 16 = 128, so the click at
            // y 133 is 5 below it. A width of 20 taken from w gives a half-width of 10, which
            // covers that distance.
            var args = new PickArgs(VectorTileReader.Read(stream), new BriveVik.Drawing.PointF(128, 133), new ImageCorners(new BriveVik.Drawing.RectangleF(0, 0, 256, 256)), context);

            renderer.GetFeaturesAt(args);

            // Exactly one pick result is expected: the road feature.
            Assert.Single(args.PickResults);
        }

        [Fact]
        public void AnAreaOfAVectorTileIsFilledWhenTheMapAsksForNoColourChange()
        {
            // A square over the whole tile, filled green by its style and drawn 256 by 256 with a render context as the map makes it.
            var layer = new Tile.Layer { Name = "areas", Extent = 4096 };
            var feature = new Tile.Feature { Id = 1, Type = Tile.GeomType.Polygon };
            // MoveTo(0,0), then LineTo by +4096,0 / 0,+4096 / -4096,0 (zigzag 8192 and 8191), then
            // ClosePath: a square over the whole 4096 extent.
            feature.Geometry.AddRange(new uint[] { 9, 0, 0, 26, 8192, 0, 0, 8192, 8191, 0, 15 });
            layer.Features.Add(feature);
            var tile = new Tile();
            tile.Layers.Add(layer);
            var stream = new MemoryStream();
            Serializer.Serialize(stream, tile);
            var renderer = new Renderer
            {
                StyleGenerator = MapBoxStyleGenerator.FromJSONAsText("{\"version\":8,\"layers\":[{\"id\":\"areas\",\"type\":\"fill\",\"source-layer\":\"areas\",\"paint\":{\"fill-color\":\"#00ff00\"}}]}"),
                StyleTypeFilter = BriveVik.Maps.Layout.Styles.StyleSet.StyleTypes.Polygon
            };
            var context = new RenderContext { ZoomLevel = new Zoom(10), Maßstab = 1, OutputScale = new BriveVik.Drawing.SizeF(1, 1) };
            var bitmap = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateBitmap(256, 256);
            using (var g = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateGraphics(bitmap))
            {
                renderer.RenderAllLayers(new RenderArgs(g, VectorTileReader.Read(stream), new ImageCorners(new BriveVik.Drawing.RectangleF(0, 0, 256, 256)), context), null);
            }

            // The centre pixel (128,128) must carry #00ff00 exactly. Comparing ToArgb also checks
            // that it is fully opaque.
            Assert.Equal(BriveVik.Drawing.Color.FromArgb(0, 255, 0).ToArgb(), bitmap.GetPixel(128, 128).ToArgb());
        }

        [Fact]
        public void ALabelThatFallsBackFromTheLocalNameToTheNameShowsTheName()
        {
            // coalesce takes the first argument that has a value. name:de is absent from the
            // properties, so the label falls back to name.
            IMapBoxStyleGenerator style = MapBoxStyleGenerator.FromJSONAsText("{\"version\":8,\"layers\":[{\"id\":\"places\",\"type\":\"symbol\",\"source-layer\":\"places\",\"layout\":{\"text-field\":[\"coalesce\",[\"get\",\"name:de\"],[\"get\",\"name\"]]}}]}");
            var properties = new Dictionary<string, object> { { "name", "Roma" } };

            string label = style.GetAllLayerStyles().Single().Layout.TextField.GetValue(new ParsingTileParameters(10, properties));

            Assert.Equal("Roma", label);
        }
    }
}
