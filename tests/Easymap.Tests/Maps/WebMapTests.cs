/*
 * Tests the web map pieces end to end: Mapbox GL style layers compiled into filters and brushes,
 * WMTS and WMS capabilities turned into tile systems, tile URLs and services, tile address and
 * scale lookups, and the download cache. The network tests start an HttpListener on a loopback
 * port found by FreePort, under a fresh GUID path. Serve answers each request from a lambda, and
 * the served capabilities are built by Capabilities or WmsCapabilities, with tiles drawn by Png.
 * The provider and document tests go through the static Factories.Instance and
 * EMApplication.Current. GetWmsServices puts back ConfigurationManager's private configuration
 * system after each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.Maps.Providers.OgcApi.Wmts.Helper;
using BriveVik.Maps.Providers.OgcApi.Wmts.Model;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;
using BriveVik.Maps.VectorTiles.Styles.Scripting;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class WebMapTests
    {
        [Fact]
        public void FillLayerOfMapboxStyleGivesItsColourToMatchingFeature()
        {
            const string style = @"{""version"":8,""sources"":{""t"":{""type"":""vector""}},""layers"":[
 {""id"":""water"",""type"":""fill"",""source"":""t"",""source-layer"":""areas"",""filter"":[""=="",""class"",""water""],
  ""paint"":{""fill-color"":""#3366cc"",""fill-opacity"":0.5}}]}";

            var generator = MapBoxStyleGenerator.FromJSONAsText(style);

            Assert.IsType<MapBoxStyleGenerator>(generator);
            var layer = generator.GetAllLayerStyles().Single();
            Assert.True(layer.IsPolygon);
            Assert.Equal("areas", layer.SourceLayer);
            // The layer sets no minzoom or maxzoom and is expected to pass at zoom 10.
            Assert.True(generator.PassesZoom(layer, 10));
            // The renderer filters each feature of the tile layer with the layer's compiled filter.
            var filter = generator.GetFilterForLayer(layer);
            var water = new Dictionary<string, object> { { "class", "water" } };
            // The compiled == filter compares the feature's class property, so class water passes
            // and class park is rejected.
            Assert.True(filter(new FilterData { Parameters = water, GeometryType = "Polygon" }));
            Assert.False(filter(new FilterData { Parameters = new Dictionary<string, object> { { "class", "park" } }, GeometryType = "Polygon" }));

            // ... and then paints it with the brush made from fill-color and fill-opacity.
            var context = new VectorTileRenderScriptingContext(new Zoom(10), 50000);
            context.SetFeatureProperties(() => water);
            var brush = (SolidBrush)layer.Paint.FillColor.ToBrush(layer.Paint.FillOpacity, 10, context, null);

            // Masking with 0xFFFFFF drops the alpha byte, so only red, green and blue are compared
            // with #3366cc.
            Assert.Equal(Color.FromArgb(0x33, 0x66, 0xCC).ToArgb() & 0xFFFFFF, brush.Color.ToArgb() & 0xFFFFFF);
            // fill-opacity 0.5 of 255 is 127.5, so the alpha may land on 127 or 128 depending on
            // rounding; the range allows one either side.
            Assert.InRange((int)brush.Color.A, 126, 128);
        }

        [Fact]
        public void LessThanFilterHidesFeatureWithoutTheProperty()
        {
            const string style = @"{""version"":8,""sources"":{""t"":{""type"":""vector""}},""layers"":[
 {""id"":""towns"",""type"":""fill"",""source"":""t"",""source-layer"":""places"",""filter"":[""<"",""rank"",5],
  ""paint"":{""fill-color"":""#3366cc""}}]}";

            var generator = MapBoxStyleGenerator.FromJSONAsText(style);
            var filter = generator.GetFilterForLayer(generator.GetAllLayerStyles().Single());

            // 3 < 5, so a feature whose rank is the long 3 passes.
            Assert.True(filter(new FilterData { Parameters = new Dictionary<string, object> { { "rank", 3L } }, GeometryType = "Polygon" }));
            // A feature with no rank property at all is expected to be hidden by the < filter.
            Assert.False(filter(new FilterData { Parameters = new Dictionary<string, object> { { "class", "town" } }, GeometryType = "Polygon" }));
        }

        [Fact]
        public void StepOpacityTakesTheStopsOwnValueAtThatZoom()
        {
            const string style = @"{""version"":8,""sources"":{""t"":{""type"":""vector""}},""layers"":[
 {""id"":""water"",""type"":""fill"",""source"":""t"",""source-layer"":""areas"",
  ""paint"":{""fill-color"":""#3366cc"",""fill-opacity"":[""step"",[""zoom""],0.2,10,0.8]}}]}";

            var layer = MapBoxStyleGenerator.FromJSONAsText(style).GetAllLayerStyles().Single();
            var context = new VectorTileRenderScriptingContext(new Zoom(10), 50000);
            context.SetFeatureProperties(() => new Dictionary<string, object>());
            // step returns the output of the last stop at or below its input. At zoom 10 that is
            // the stop 10 with 0.8, not the base 0.2, and 0.8 × 255 = 204, hence the range 203 to
            // 205.
            var brush = (SolidBrush)layer.Paint.FillColor.ToBrush(layer.Paint.FillOpacity, 10, context, null);

            Assert.InRange((int)brush.Color.A, 203, 205);
        }

        [Fact]
        public void WmtsCapabilitiesAreReadAndTileIsFetchedFromLocalServer()
        {
            // A free port and a GUID path segment give the listener a prefix that no other test
            // uses.
            int port = FreePort();
            string root = "http://127.0.0.1:" + port + "/" + Guid.NewGuid().ToString("N") + "/";
            string capabilities = Capabilities(root + "tiles/{Style}/{TileMatrixSet}/{TileMatrix}/{TileRow}/{TileCol}.png");
            byte[] png = Png(System.Drawing.Color.FromArgb(255, 0, 128, 0));
            var requested = new List<string>();
            // Only the capabilities document and the one tile for style default, matrix set grid,
            // matrix 0, row 0, column 0 are answered; every other path gets 404.
            using (var server = Serve(root, requested, path => path.EndsWith("WMTSCapabilities.xml") ? Encoding.UTF8.GetBytes(capabilities)
                : path.EndsWith("tiles/default/grid/0/0/0.png") ? png : null))
            {
                var doc = new WmtsCapabilitiesDocument();
                doc.Open(root + "WMTSCapabilities.xml");
                var layer = doc.Layers.Single();
                var matrixSet = doc.TileMatrixSets.Single();
                Assert.Equal("grid", layer.TileMatrixSetIDs.Single());
                var tileSystem = OGCToLtConverter.GetLtTileSystem(matrixSet);
                Assert.NotNull(tileSystem);

                // Factories.Instance is static and may already be set by another test, so it is
                // only filled in when it is null.
                if (Factories.Instance == null)
                    Factories.Instance = WinformsFactory.Default;
                var provider = new UserDefinedMercatorRasterProvider(Factories.Instance)
                {
                    FormatString = OGCToLtConverter.GetLtFormattedUrl(layer, matrixSet.ID),
                    TileSystem = tileSystem,
                    FixedZoomLevel = 0
                };
                var arrived = new ManualResetEventSlim();
                provider.TileAvailable = (s, e) => arrived.Set();
                // The event is hooked and BeginGetTiles called before the first GetTiles, so the
                // asynchronous download has a way to signal its arrival.
                provider.BeginGetTiles();
                // Lon 8..9, lat 48..49 lies inside the layer. With FixedZoomLevel 0, the grid's
                // only tile, 0/0/0, covers it.
                var args = new GetTilesArgs(new GeoBounds(new PointF(8, 48), new PointF(9, 49), SpatialReference.LatLonWGS84), 50000000, null);
                provider.GetTiles(args).Single();

                // Waits up to 20 seconds for TileAvailable. Then the server's log must show that
                // the tile's path was requested.
                Assert.True(arrived.Wait(TimeSpan.FromSeconds(20)), "tile not delivered");
                Assert.Contains(requested, p => p.EndsWith("tiles/default/grid/0/0/0.png"));
                // As the map does on TileAvailable, the tiles are asked for again: the downloaded one comes from the cache
                // (the first answer's placeholder may be set after a fast download has already filled it in).
                var result = provider.GetTiles(args).Single();
                var image = (IBitmap)result.Tile.TileSource.ToImage(Factories.Instance);
                Assert.Equal(256, image.Size.Width);
                // The pixel colour shows the image is the served green PNG.
                Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 128, 0).ToArgb(), image.GetPixel(100, 100).ToArgb());
            }
        }

        [Fact]
        public void WmtsServicesAddedFromCapabilitiesCoverTheSquareGridOfTheFirstMatrix()
        {
            // Einfügen > WMTS-Dienste on a server whose first tile matrix is one 256 pixel tile, as in most documents.
            int port = FreePort();
            // The first matrix is one 256 pixel tile (MatrixWidth and MatrixHeight 1), so the tile
            // system's bounds must be square: height over width 1, to three decimals.
            string root = "http://127.0.0.1:" + port + "/" + Guid.NewGuid().ToString("N") + "/";
            string capabilities = Capabilities(root + "tiles/{Style}/{TileMatrixSet}/{TileMatrix}/{TileRow}/{TileCol}.png");
            using (Serve(root, new List<string>(), path => path.EndsWith("WMTSCapabilities.xml") ? Encoding.UTF8.GetBytes(capabilities) : null))
            {
                var services = BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.CommandAppendWMTSLayers.GetServices(root + "WMTSCapabilities.xml");

                var bounds = Assert.Single(services).TileSystem.Bounds;
                Assert.True(bounds.Width > 0);
                Assert.Equal(1.0, bounds.Height / bounds.Width, 3);
            }
        }

        [Fact]
        public void WmsLayerOfTheWholeWorldInWorldMercatorGetsTheWorldBounds()
        {
            // Einfügen > WMS-Dienste on a server with one world-wide layer offered in EPSG:3395.
            string root = "http://127.0.0.1:" + FreePort() + "/" + Guid.NewGuid().ToString("N") + "/";
            // Every path gets the same WMS capabilities, whatever address the command asks for.
            using (Serve(root, new List<string>(), path => Encoding.UTF8.GetBytes(WmsCapabilities(root, "EPSG:3395", ""))))
            {
                var services = GetWmsServices(new BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.CommandAppendWMSLayers { ProgressChanged = null }, root + "wms");

                var bounds = Assert.Single(services).TileSystem.Bounds;
                // The bounds are compared as floats in the order Left, Top, Right, Bottom.
                Assert.Equal(new[] { -20037508f, -15496571f, 20037508f, 18764656f }, new[] { bounds.Left, bounds.Top, bounds.Right, bounds.Bottom });
            }
        }

        [Fact]
        public void WmsLayerWhoseScaleHintIsThePixelDiagonalOfAZoomLevelIsOfferedAtThatLevel()
        {
            // A scale hint gives the ground length of a pixel's diagonal; here that of a square pixel as long as the middle
            // tile's side at zoom level 5 over its pixels.
            string root = "http://127.0.0.1:" + FreePort() + "/" + Guid.NewGuid().ToString("N") + "/";
            // The first capabilities have no scale hint; they only yield the tile system from
            // which the hint is then computed.
            string capabilities = WmsCapabilities(root, "EPSG:4326", "");
            using (Serve(root, new List<string>(), path => Encoding.UTF8.GetBytes(capabilities)))
            {
                var command = new BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.CommandAppendWMSLayers { ProgressChanged = null };
                var tiles = Assert.Single(GetWmsServices(command, root + "wms")).TileSystem;
                // Shifting right by one halves the tile count, so 32 tiles per row gives column
                // and row 16.
                int middle = tiles.TilesPerRow(5) >> 1;
                var corners = tiles.GetLatLonTileCorners(5, middle, middle);
                // The west edge, NorthWest to SouthWest, is the tile's ground height. Divided by
                // its pixel count and multiplied by √2, it is the diagonal of a square pixel.
                double diagonal = DistanceCalculation.CalcDistanceWGS84(corners.NorthWest, corners.SouthWest) / tiles.TilePixelSize * Math.Sqrt(2);
                // XmlConvert writes the float culture-invariantly, with a dot as the decimal
                // point, as XML expects.
                string hint = System.Xml.XmlConvert.ToString((float)diagonal);
                // The server's lambda captures the variable capabilities, so reassigning it
                // changes what every later request receives. The hint is given as both min and
                // max.
                capabilities = WmsCapabilities(root + "hint/", "EPSG:4326", "<ScaleHint min=\"" + hint + "\" max=\"" + hint + "\"/>");

                var service = Assert.Single(GetWmsServices(command, root + "hint/wms"));

                // Min and max zoom level both 5: the hint pins the service to exactly that level.
                Assert.Equal(new[] { 5, 5 }, new[] { service.MinZoomlevel, service.MaxZoomlevel });
            }
        }

        [Fact]
        public void WmtsTileAddressEscapesALayerNameWithASpace()
        {
            // The template uses {Layer}, and the layer identifier is changed to contain a space.
            string capabilities = Capabilities("http://127.0.0.1/tiles/{Layer}/{TileMatrix}/{TileRow}/{TileCol}.png")
                .Replace("<ows:Identifier>base</ows:Identifier>", "<ows:Identifier>base map</ows:Identifier>");
            var doc = new WmtsCapabilitiesDocument();
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(capabilities)))
                doc.Open(stream);

            string url = OGCToLtConverter.GetLtFormattedUrl(doc.Layers.Single(), doc.TileMatrixSets.Single().ID);

            // The space is escaped as %20, and TileMatrix, TileRow and TileCol become the
            // placeholders [Z], [Y] and [X].
            Assert.Equal("http://127.0.0.1/tiles/base%20map/[Z]/[Y]/[X].png", url);
        }

        [Fact]
        public void WmtsGridCornerWrittenWithTwoSpacesKeepsItsNorthing()
        {
            // Two spaces between easting and northing: splitting on single spaces would leave an
            // empty token where the northing should be.
            string capabilities = Capabilities("http://127.0.0.1/tiles/{TileMatrix}/{TileRow}/{TileCol}.png")
                .Replace("-20037508.3427892 20037508.3427892", "-20037508.3427892  20037508.3427892");
            var doc = new WmtsCapabilitiesDocument();
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(capabilities)))
                doc.Open(stream);

            // With the WMTS 0.28 mm pixel, one 256 pixel tile at scale 559082264.0287178 spans
            // about 40075017 m. The grid therefore ends near -20037508, and the range allows about
            // 100 either side.
            var tileSystem = OGCToLtConverter.GetLtTileSystem(doc.TileMatrixSets.Single());

            // The grid reaches from the north edge 20037508 down to -20037508.
            Assert.InRange(tileSystem.Bounds.Top, -20037600f, -20037400f);
        }

        [Fact]
        public void WmtsFileInsertedAsMapPaintsTheServersTile()
        {
            int port = FreePort();
            string root = "http://127.0.0.1:" + port + "/" + Guid.NewGuid().ToString("N") + "/";
            // A fresh temp folder holds the .wmts file; the finally block deletes it.
            string dir = Path.Combine(Path.GetTempPath(), "wmtsfile" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // A WMTS capabilities file (".wmts") whose layer takes its tiles from the local server.
            File.WriteAllText(Path.Combine(dir, "dienst.wmts"), Capabilities(root + "tiles/{TileMatrix}/{TileRow}/{TileCol}.png"));
            var green = System.Drawing.Color.FromArgb(255, 0, 128, 0);
            byte[] png = Png(green);
            var requested = new List<string>();
            EMDocument doc = HierarchyTests.NewDocument();
            // The try/finally is the body of the using statement, so the document is closed and
            // the folder deleted before the listener is disposed.
            using (Serve(root, requested, path => path.EndsWith(".png") ? png : null))
            try
            {
                // Einfügen > Karte: the entry the browser lists for the file's layer (WmtsConfigFileBrowser, from the
                // map the format makes) names the factory that inserts it onto the page.
                var map = PhysicalMapFactory.Create(doc, "WMTS_CONFIG_FILE");
                map.Open("Provider=WMTS_CONFIG_FILE;DSN=" + Path.Combine(dir, "dienst.wmts"));
                object mapLayer = map.PhysicalLayers.Single();
                // GetBrowseResult is non-public, so it is invoked by reflection on the layer's
                // runtime type.
                var entry = (BrowseResult)mapLayer.GetType().GetMethod("GetBrowseResult", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(mapLayer, null);
                // The entry names the factory type. The factory gets the connection string and the
                // document before CreateAndInsert is called.
                var factory = (ElementFactory)Activator.CreateInstance(entry.customFactory);
                ((IPhysicalMapConnectionString)factory).ConnectionString = entry.connectionString;
                ((IEMDocumentProperty)factory).Document = doc;
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(factory.CreateAndInsert(sheet));
                // The insert must have added exactly one EMWmtsFileRasterLayer. Its parent
                // GeographicArea supplies the transform into the host's drawing coordinates.
                var layer = sheet.FindByType<EMWmtsFileRasterLayer>(false).Single();
                var area = (GeographicArea)layer.Parent;

                // The page is painted until the requested tile has arrived and is drawn in the map.
                var host = doc.ActivePage.MapContainer;
                // The middle of the layer's bounds (lon 9, lat 49); the map shows it in web mercator metres.
                PointF inMap = area.CompositeTransform.TransformPoint(new PointF((float)(9 * 20037508.34 / 180), (float)(Math.Log(Math.Tan(139 * Math.PI / 360)) * 6378137)));
                Color painted = Color.Empty;
                // The tile arrives asynchronously, so the host is redrawn every 100 ms, at most
                // 100 times (about ten seconds), until the sampled pixel turns green.
                for (int i = 0; i < 100 && painted.ToArgb() != green.ToArgb(); i++)
                {
                    IBitmap bitmap = WinformsFactory.Default.CreateBitmap(host.Width, host.Height);
                    using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
                        host.DrawUnscaled(new PaintArgs(g, DrawAction.Grafikexport, new Rectangle(0, 0, host.Width, host.Height)));
                    painted = bitmap.GetPixel((int)inMap.X, (int)inMap.Y);
                    Thread.Sleep(100);
                }
                // A PNG must have been requested from the server, and the sampled pixel must then
                // carry the tile's green at full alpha.
                Assert.Contains(requested, p => p.EndsWith(".png"));
                Assert.Equal(green.ToArgb(), painted.ToArgb());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TilesForTheWholeWorldEndAtTheLastTileOfTheGrid()
        {
            // At zoom level 2 the web mercator grid has 4 x 4 tiles, numbered 0 to 3 in each direction.
            var area = TileSetRasterProvider.GetTileAddressArea(BriveVik.Maps.Providers.OgcApi.Tiles.TileSystem.VirtualEarthTileSystem, 2, new RectangleF(-180, -90, 360, 180));

            // The whole world (lon -180..180, lat -90..90) spans columns and rows 0 to 3. The last
            // index is 3, one less than the count of 4.
            Assert.Equal(new[] { 0, 0, 3, 3 }, new[] { area.Item1.Col, area.Item1.Row, area.Item2.Col, area.Item2.Row });
        }

        [Fact]
        public void TheCoarsestScaleOfTheTileScalesFallsInTheFirstZoomLevel()
        {
            // A negative percent, the far end of the scale slider, gives the largest denominator of the scales.
            var scales = BriveVik.Maps.Providers.SpecialSupports.MapScale.MercatorTiles;
            // The scale found for -1 percent must map to a range; that range is expected at zoom
            // level 1.
            var range = scales.GetRangeFromScale(scales.GetScaleFromPercent(-1));

            Assert.NotNull(range);
            Assert.Equal(1, range.Zoomlevel);
        }

        /// <summary>Capabilities of one layer over lon 8..10, lat 48..50 whose tiles come from <paramref name="template"/>.</summary>
        [Fact]
        public void AddressWithOnlyAQueryIsDownloadedIntoTheCache()
        {
            // The root has no path segment, so the address's path is / and only its query tells
            // one tile from another.
            string root = "http://127.0.0.1:" + FreePort() + "/";
            byte[] body = Encoding.UTF8.GetBytes("tile");
            using (Serve(root, new List<string>(), path => body))
            {
                // A new GUID in the query keeps the address clear of earlier downloads. The
                // awaited result names the file the download was written to, and its bytes must
                // equal the served body.
                var result = BriveVik.Common.Web.DownloadCache.Instance.DownloadAsync(root + "?tile=" + Guid.NewGuid().ToString("N"), new BriveVik.Common.Web.DownloadCacheArgs()).GetAwaiter().GetResult();
                Assert.Equal(body, File.ReadAllBytes(result.Filename));
            }
        }

        /// <summary>
        /// One layer, base, with style default and format image/png, is linked to the matrix set
        /// grid. The set's only matrix, 0, is one 256 by 256 tile in EPSG:3857 with its top-left
        /// corner at the world's north-west. The template goes into the layer's ResourceURL.
        /// </summary>
        private static string Capabilities(string template)
        {
            return @"<Capabilities xmlns=""http://www.opengis.net/wmts/1.0"" xmlns:ows=""http://www.opengis.net/ows/1.1"" version=""1.0.0"">
 <ows:ServiceIdentification><ows:Title>Test</ows:Title></ows:ServiceIdentification>
 <Contents>
  <Layer><ows:Title>Base</ows:Title><ows:Identifier>base</ows:Identifier>
   <ows:WGS84BoundingBox><ows:LowerCorner>8 48</ows:LowerCorner><ows:UpperCorner>10 50</ows:UpperCorner></ows:WGS84BoundingBox>
   <Style isDefault=""true""><ows:Identifier>default</ows:Identifier></Style><Format>image/png</Format>
   <TileMatrixSetLink><TileMatrixSet>grid</TileMatrixSet></TileMatrixSetLink>
   <ResourceURL format=""image/png"" resourceType=""tile"" template=""" + template + @"""/>
  </Layer>
  <TileMatrixSet><ows:Identifier>grid</ows:Identifier><ows:SupportedCRS>urn:ogc:def:crs:EPSG::3857</ows:SupportedCRS>
   <TileMatrix><ows:Identifier>0</ows:Identifier><ScaleDenominator>559082264.0287178</ScaleDenominator>
    <TopLeftCorner>-20037508.3427892 20037508.3427892</TopLeftCorner><TileWidth>256</TileWidth><TileHeight>256</TileHeight>
    <MatrixWidth>1</MatrixWidth><MatrixHeight>1</MatrixHeight></TileMatrix>
  </TileMatrixSet>
 </Contents>
</Capabilities>";
        }

        /// <summary>
        /// The command's services of a WMS; the configuration system that Mono's System.Web (HttpUtility in the service's
        /// address) puts in place is replaced by the former one afterwards (see InsertedElementTests.InsertMapListsTheFolderMapsAfterAnOgrMapWasOpenedAndInsertsTheChosenOne).
        /// </summary>
        private static List<BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems.PredefinedWmtsService> GetWmsServices(BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.CommandAppendWMSLayers command, string uri)
        {
            // The field is private and static, so it is read by reflection with no instance.
            var configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerConfigSystem = configSystem.GetValue(null);
            try
            {
                return command.GetServices(uri, null, null);
            }
            finally
            {
                // Restored in finally, so it is put back even when GetServices throws.
                configSystem.SetValue(null, formerConfigSystem);
            }
        }

        /// <summary>WMS 1.1.1 capabilities of one world-wide layer in <paramref name="srs"/>, with <paramref name="extra"/> in the layer.</summary>
        private static string WmsCapabilities(string root, string srs, string extra)
        {
            // A root layer with no name holds one named layer, world, whose LatLonBoundingBox
            // spans -180..180 and -90..90. Both the service address and the GetMap address are
            // root + wms.
            return @"<WMT_MS_Capabilities version=""1.1.1"" xmlns:xlink=""http://www.w3.org/1999/xlink"">
 <Service><Name>OGC:WMS</Name><Title>Test</Title><OnlineResource xlink:href=""" + root + @"wms""/></Service>
 <Capability>
  <Request><GetMap><Format>image/png</Format><DCPType><HTTP><Get><OnlineResource xlink:href=""" + root + @"wms""/></Get></HTTP></DCPType></GetMap></Request>
  <Layer><Title>Root</Title>
   <Layer><Name>world</Name><Title>World</Title><SRS>" + srs + @"</SRS>
    <LatLonBoundingBox minx=""-180"" miny=""-90"" maxx=""180"" maxy=""90""/>" + extra + @"
   </Layer>
  </Layer>
 </Capability>
</WMT_MS_Capabilities>";
        }

        /// <summary>A 256 pixel PNG tile in one colour.</summary>
        private static byte[] Png(System.Drawing.Color colour)
        {
            using (var bmp = new System.Drawing.Bitmap(256, 256))
            using (var ms = new MemoryStream())
            {
                using (var g = System.Drawing.Graphics.FromImage(bmp))
                    g.Clear(colour);
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                // The bitmap is saved as PNG into the memory stream, whose bytes are returned.
                return ms.ToArray();
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port. The port is read back, and the
            // listener is stopped to release it for HttpListener.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Serves the bytes <paramref name="content"/> gives for a path (404 for null) until disposed.</summary>
        private static HttpListener Serve(string prefix, List<string> requested, Func<string, byte[]> content)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // The request loop runs on a background thread so that it does not keep the process
            // alive.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // GetContext throws once the listener is stopped or disposed, and the thread
                    // then ends.
                    try { ctx = listener.GetContext(); } catch { return; }
                    // AbsolutePath leaves out the query, so the content is chosen by path alone.
                    string path = ctx.Request.Url.AbsolutePath;
                    // The list is filled from this server thread while the test thread holds it,
                    // so each add is locked.
                    lock (requested) requested.Add(path);
                    byte[] body = content(path);
                    // A null body answers 404 with an empty response; Close then sends the
                    // response and ends it.
                    ctx.Response.StatusCode = body == null ? 404 : 200;
                    if (body != null)
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }
    }
}
