/*
 * Exercises the program's geocoding and routing paths against a LocalXServer started inside each
 * test. It covers batch address geocoding, Lat/Lon and key-based record placement, an isochrone,
 * route-tool routes and the XServer client's route and distance-matrix jobs. Most servers listen
 * on the port taken from the configured geocoder address, so the program's own clients, built from
 * configuration, reach them. The expected distances come from the spherical formula in Distance
 * and from MetersPerDegree, about 111194.93 m, where the routing replacement's results are
 * straight lines at the speed set per profile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BriveVik.Drawing;
using BriveVik.GeocoderService.Clients;
using BriveVik.GeocoderService.Clients.Geocoder;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.GeocoderService.Models.Geocoder;
using BriveVik.Maps.Services;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.Projection;
using CYRINO.XServer.Client;
using XServer;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class GeocodingTests
    {
        // Metres of one degree along a meridian on the sphere the routing replacement measures on.
        private const double MetersPerDegree = Math.PI * 6371000.0 / 180.0;

        // The port of the geocoder service address in the program's setting (the test's App.config).
        private static int ConfiguredPort()
        {
            // Parses the configured base URL and returns only its port, so a LocalXServer on this
            // port is the one the configured clients call.
            return new Uri(GeocoderServiceClientBase.GetConfiguredBaseUrl()).Port;
        }

        /// <summary>
        /// Binding port 0 lets the operating system pick an unused loopback port; the listener is
        /// stopped at once, so the returned port is unbound when a server is started on it.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async Task ThreeAddressesOfATableAreGeocodedThroughTheConfiguredGeocoderService()
        {
            // Every server is disposed at the end of its using block, which frees the configured
            // port for the next test that binds it.
            using (var server = new LocalXServer(ConfiguredPort()))
            {
                server.Addresses.Add(new KnownAddress { Street = "Hauptstraße", Housenumber = "5", Postal = "76133", City = "Karlsruhe", Country = "de", Lat = 49.0094, Lon = 8.4044 });
                server.Addresses.Add(new KnownAddress { Street = "Marktplatz", Housenumber = "1", Postal = "69117", City = "Heidelberg", Country = "de", Lat = 49.4122, Lon = 8.7101 });
                server.Addresses.Add(new KnownAddress { Street = "Königstraße", Housenumber = "12", Postal = "70173", City = "Stuttgart", Country = "de", Lat = 48.7784, Lon = 9.1800 });
                // Same street, number, postcode and city as the German Stuttgart entry, but
                // country "at" at (1, 1); the Stuttgart assertions below pass only if the
                // request's country "de" selects the German entry.
                server.Addresses.Add(new KnownAddress { Street = "Königstraße", Housenumber = "12", Postal = "70173", City = "Stuttgart", Country = "at", Lat = 1, Lon = 1 });

                // The table and its address columns, as a geocoded analysis names them.
                var table = new DataTable();
                foreach (string column in new[] { "Strasse", "Hnr", "PLZ", "Ort" })
                    table.Columns.Add(column);
                // The inputs differ from the known addresses: "Königstr." is abbreviated,
                // "strasse" replaces "straße", and "heidelberg" is lower case; each must still
                // match, since every item is asserted as Success.
                table.Rows.Add("Königstr.", "12", "70173", "Stuttgart");
                table.Rows.Add("Hauptstrasse", "5", "76133", "Karlsruhe");
                table.Rows.Add("Marktplatz", "1", "69117", "heidelberg");
                var settings = new AdressGeocodeSettings { StreetCol = "Strasse", HNrCol = "Hnr", PlzCol = "PLZ", OrtCol = "Ort", DefaultCountry = "de" };
                // The rows are read through the view's ITypedList property descriptors, the way
                // bound-data code reads a DataRowView, not through DataRow indexers.
                ITypedList list = table.DefaultView;
                PropertyDescriptorCollection pds = list.GetItemProperties(null);
                // Find with ignoreCase true looks the column up by name; Convert.ToString turns a
                // missing or DBNull value into an empty string.
                Func<object, string, string> text = (row, column) => Convert.ToString(pds.Find(column, true).GetValue(row));

                // The request as the program's geocoder sends a batch (one item per row, one result each).
                var request = new GeocoderRequest { License = "test-licence", DefaultCountry = settings.DefaultCountry, MaxResults = 1 };
                // IDs follow the view's row order, so "0" is Stuttgart, "1" Karlsruhe and "2"
                // Heidelberg; the assertions below rely on this mapping.
                int id = 0;
                foreach (object row in table.DefaultView)
                {
                    request.Items.Add(new GeocoderRequestItem {
                        ID = (id++).ToString(), Street = text(row, settings.StreetCol), Housenumber = text(row, settings.HNrCol),
                        Postal = text(row, settings.PlzCol), City = text(row, settings.OrtCol), Country = settings.DefaultCountry, Provider = settings.Provider
                    });
                }
                var client = GeocoderClient.Create();
                // The client is created without an address, so this check proves it took the
                // configured URL; TrimEnd removes a trailing slash that the client's BaseUrl does
                // not carry.
                Assert.Equal(server.BaseUrl.TrimEnd('/'), client.BaseUrl);

                GeocoderResponse response = await client.PostGeocodeAsync(request, CancellationToken.None);

                // ToDictionary throws on a duplicate ID, so this also checks that each request
                // item got exactly one response item.
                var results = response.Items.ToDictionary(_r => _r.ID);
                Assert.Equal(3, results.Count);
                Assert.All(results.Values, _r => Assert.Equal(GeocoderStatus.Success, _r.Status));
                var stuttgart = results["0"].Items.Single();
                Assert.Equal(48.7784, stuttgart.Lat, 6);
                Assert.Equal(9.1800, stuttgart.Lon, 6);
                Assert.Equal(49.0094, results["1"].Items.Single().Lat, 6);
                // The city comes back in the known address's spelling, "Heidelberg", not as the
                // lower-case input.
                Assert.Equal("Heidelberg", results["2"].Items.Single().City);
                // The quality string is parsed and converted; a full match of the Stuttgart
                // address must rate 100.
                Assert.Equal(100, GeocodeResultQuality.FromString(stuttgart.Quality).ToInt());
                // The server records each request it handles; this checks that the batch went to
                // the geocode endpoint as a POST.
                Assert.Contains("POST /geocoder/geocode", server.Requests);
            }
        }

        [Fact]
        public void SymbolAnalysisByLocationTakesTheLonLatColumnsChosenOnTheWizardPage()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-latlon-wizard");
            BriveVik.Easymap.App.Analysen.PropertyPages.PageRecordBasedAnalysisSettings page = null;
            try
            {
                // Sets up the document's squares and table in folder; the out value is not used
                // here.
                KopplungTests.SquaresAndTable(doc, folder, out var _);
                string csv = System.IO.Path.Combine(folder, "Orte.csv");
                // Three places on latitude 48.5 at longitudes 8.5, 9.5 and 10.5; the invariant
                // culture parses the decimal points.
                System.IO.File.WriteAllText(csv, "Ort;Lon;Lat;Umsatz\nA;8.5;48.5;10\nB;9.5;48.5;55\nC;10.5;48.5;90\n");
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
                provider.Filename = csv;
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Orte" };
                table.AutoGenerateColumns();
                BriveVik.Easymap.App.Doc.DocumentHelper.CreateNewDataSource(doc, table);

                // The wizard's data page for the analysis, Lon/Lat chosen in its geocoder chooser.
                var analysis = new BriveVik.Maps.Analysis.Recordbased.Symbolanalyse();
                page = (BriveVik.Easymap.App.Analysen.PropertyPages.PageRecordBasedAnalysisSettings)BriveVik.Easymap.App.Analysen.PropertyPages.PageAnalysisSettingsHelper2.CreatePage(analysis);
                BriveVik.Easymap.App.Analysen.PropertyPages.PageAnalysisSettingsHelper2.InitBaseSettingsPage(page, analysis, doc, false, false);
                page.DataSource = table;
                // The chooser's choice is a LatLonGeocoder naming the CSV's Lat and Lon columns,
                // which ValidatePage(true) must then accept.
                page.Geocoder = new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" };
                Assert.True(page.ValidatePage(true));

                // Finish: created, initialized and inserted from the page's settings.
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = analysis.GetType() };
                var inserted = (BriveVik.Maps.Analysis.Recordbased.Symbolanalyse)factory.Create();
                factory.InitializeAnalysis(inserted, page.Settings);
                factory.Insert(inserted);
                var geocoder = Assert.IsType<BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder>(inserted.Geocoder);
                // The stored field is resolved with FromTagOrName, so it may hold a column tag or
                // a name; either way it must lead to the "Lat" column.
                Assert.Equal("Lat", table.Columns.FromTagOrName(geocoder.m_FieldLat).Name);
                Assert.Contains(inserted, doc.AnalysisManager.Items.Cast<object>());
            }
            finally
            {
                // The page's match statistics would count on the closed document's columns at their timer's next tick.
                page?.Dispose();
                // The document is closed without saving, and the temporary folder is deleted with
                // all its files.
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task IsochroneOfTenMinutesAtSixtyIsTheTenKilometreRing()
        {
            using (var server = new LocalXServer(ConfiguredPort()))
            {
                // With the car profile at 60 km/h, 600 seconds cover 600 × 60 / 3.6 = 10000 m.
                server.SpeedsKmh["Car"] = 60;
                var center = new PointF(8.4f, 49.0f);

                // The centre is given in WGS84 longitude/latitude, and 600 is read as seconds
                // because the range type is Time.
                var outline = await IsolineCalculation.Instance.CalcIsolineAsync(center, SpatialReference.LatLonWGS84, 600, RangeTypes.Time, CancellationToken.None);

                // The outline must consist of a single polygon; Single throws on zero or several.
                var ring = outline.Polygons.Cast<BriveVik.Geometry.PolygonF>().Single().Points;
                // More than eight points rules out a coarse box, so the outline approximates a
                // circle.
                Assert.True(ring.Length > 8);
                // 600 s at 60 km/h: every point of the outline is 10 km from the centre.
                Assert.All(ring, _p => Assert.InRange(Distance(center.X, center.Y, _p.X, _p.Y), 9950, 10050));
            }
        }

        [Fact]
        public async Task RouteToolHasNoRouteAfterItsFirstClickAndTheRouteAfterItsSecond()
        {
            using (var server = new LocalXServer(ConfiguredPort()))
            {
                server.SpeedsKmh["Car"] = 60;
                // The points the route tool hands on after each click (EMCalcRouteMode), in map coordinates.
                var clicks = new List<PointF> { new PointF(10f, 50f) };
                // The final true and the "Car" profile are the same in both calls; only the number
                // of points differs.
                var none = await RouteCalculation.Instance.CalcRouteAsync(clicks, SpatialReference.LatLonWGS84, RangeTypes.Time, "Car", true, CancellationToken.None);
                // A single point gives no route: the calculation returns null instead of throwing.
                Assert.Null(none);

                clicks.Add(new PointF(10f, 51f));
                var route = await RouteCalculation.Instance.CalcRouteAsync(clicks, SpatialReference.LatLonWGS84, RangeTypes.Time, "Car", true, CancellationToken.None);
                // From (10, 50) to (10, 51) is one degree along the meridian, 111194.93 m;
                // precision 0 compares to whole metres.
                Assert.Equal(MetersPerDegree, route.Routes.First().Distance, 0);
            }
        }

        [Fact]
        public void RouteSettingsRowsShowTheirGermanNames()
        {
            // The route tool's settings as its dialog's property grid shows them.
            using (var grid = new BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid())
            {
                // Selecting the settings object fills the grid with one item per browsable
                // property.
                grid.SelectedObject = new BriveVik.Easymap.Controls.MapView_.MouseModes.EntfernungMessen.RouteSettings();
                // Only the type-descriptor items are read; the German display name must stand
                // where the code name TransportMode would otherwise appear.
                var names = grid.GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().Select(_i => _i.PropertyName).ToArray();
                Assert.Contains("Verkehrsmittel", names);
                Assert.DoesNotContain("TransportMode", names);
            }
        }

        [Fact]
        public async Task RouteAndDistanceMatrixOfTheXServerClientAreStraightLinesAtTheProfileSpeed()
        {
            // A free port rather than the configured one, since this client is built directly from
            // server.BaseUrl and needs no configuration.
            using (var server = new LocalXServer(FreePort()))
            {
                // The profile is keyed "car" here; the route and matrix requests below use
                // RoutingType.Car.
                server.SpeedsKmh["car"] = 80;
                var client = new XServerClient(server.BaseUrl, new HttpClient());
                // Builds an off-road location whose X is longitude and Y latitude.
                Func<double, double, OffRoadRouteLocation> at = (x, y) => new OffRoadRouteLocation { OffRoadCoordinate = new Coordinate { X = x, Y = y } };

                var route = await client.CalculateRouteAsync(new RouteRequest {
                    Waypoints = new List<InputWaypoint> {
                        new OffRoadWaypoint { Location = at(10, 50) }, new OffRoadWaypoint { Location = at(10, 51) }, new OffRoadWaypoint { Location = at(10, 50.5) } },
                    RouteOptions = new RouteOptions { RoutingType = RoutingType.Car },
                });

                // 1.5 degrees along the meridian, at 80 km/h.
                Assert.Equal(1.5 * MetersPerDegree, route.Distance, 1);
                // 80 km/h is 22.22 m/s; 1.5 × 111194.93 = 166792.4 m gives a travel time of about
                // 7505.7 s.
                Assert.Equal(1.5 * MetersPerDegree / (80 / 3.6), route.TravelTime, 1);

                // The matrix is built as an asynchronous job: start, watch until Completed, fetch
                // the result, then delete the job.
                var job = await client.StartCreateDistanceMatrixAsync(new CreateDistanceMatrixRequest {
                    StartLocations = new List<RouteLocation> { at(10, 50), at(10, 52) },
                    DistanceMatrixOptions = new DistanceMatrixOptions { RoutingType = RoutingType.Car },
                });
                // The loop ends only when the server reports Completed; each WatchJobAsync call
                // returns the job's current state.
                while (job.Status != JobStatus.Completed)
                    job = await client.WatchJobAsync(new WatchRequest { Id = job.Id });
                var matrix = await client.FetchDistanceMatrixResponseAsync(new JobRequest { Id = job.Id });
                await client.DeleteJobAsync(new JobRequest { Id = job.Id });

                // Start locations at latitudes 50 and 52 on one meridian lie two degrees apart,
                // 222389.9 m, read from the server's stored matrix at row 0, column 1.
                Assert.Equal(2 * MetersPerDegree, server.GetMatrixDistance(matrix.Summary.Id, 0, 1), 1);
                await client.DeleteDistanceMatrixAsync(new DeleteDistanceMatrixRequest { Id = matrix.Summary.Id });
                // Deleting the matrix by its summary ID must leave the server with no matrix
                // stored.
                Assert.Empty(server.DistanceMatrixIds);
            }
        }

        [Fact]
        public void ACombinedGeocoderWithoutLatLonColumnsPlacesARecordOnTheAreaOfItsKey()
        {
            string map = Easymap.Tests.Controls.MapViewTests.MakeMap("combined-geocoder");
            using (var host = new BriveVik.WindowlessComponents.Special.Special.PaperBasedContainerCtrl())
            {
                host.Zeichenflaeche = new BriveVik.WindowlessComponents.Special.Predefined.Paper();
                // Inserts the map's layers into the paper; the key-based placement needs the one
                // layer whose logical layer is an area layer.
                Assert.True(new BriveVik.WindowlessComponents.Special.Special.Factories.GeographicLayerFactory("Provider=MELRANIA;DSN=" + map).CreateAndInsert(host.Zeichenflaeche));
                var layer = host.Zeichenflaeche.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(true).Single(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);
                // A key column and no latitude or longitude column: the record is matched to its area by key.
                var geocoder = new BriveVik.Maps.Analysis.Recordbased.Geocoder.CombinedMapObjectAndLatLonGeocoder { Layer = layer, m_FieldKey = "Gebiet" };
                var table = new DataTable();
                table.Columns.Add("Gebiet", typeof(int));
                // The record's key 2 has to match an area of that layer, since the test expects a
                // valid position.
                table.Rows.Add(2);

                // With no Lat/Lon field names set, the combined geocoder can place the row only
                // through the key column.
                BriveVik.Maps.Providers.IGeoCoordinate position = geocoder.GetPosition(table.DefaultView, table.DefaultView[0]);

                Assert.True(position.IsValid());
                // The point is taken in the position's own spatial reference, and its X must lie
                // between 9 and 10.
                Assert.InRange(position.ToPoint(position.GetNativeSpatialReference()).X, 9f, 10f);
            }
        }

        /// <summary>
        /// Great-circle distance in metres by the spherical law of cosines on a 6371 km sphere; for
        /// example, (8.4, 49) to (8.4, 49.08993) gives about 10000 m.
        /// </summary>
        private static double Distance(double lon1, double lat1, double lon2, double lat2)
        {
            double p1 = lat1 * Math.PI / 180, p2 = lat2 * Math.PI / 180, dl = (lon2 - lon1) * Math.PI / 180;
            // Min(1, …) caps a cosine that rounding pushes above 1 for equal points, which would
            // make Acos return NaN.
            return 6371000.0 * Math.Acos(Math.Min(1, Math.Sin(p1) * Math.Sin(p2) + Math.Cos(p1) * Math.Cos(p2) * Math.Cos(dl)));
        }
    }
}
