/*
 * Turns the Map API collections that offer vector tiles into layer browse results.
 * InternalBrowseAsync builds a MapApiClient with a token and fetches the tile collections from the
 * describing document, if there is one. BrowseTiles then turns each collection that has a JSON
 * vector-tilesets link into a connection-string argument set and a BrowseResult, and reports that
 * result to the context's handler. A collection that throws is traced and skipped, so the other
 * collections are still listed. GetPath decides where each layer appears in the browse tree.
 */
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;
using BriveVik.Projection;
using CYRINO.OgcApi.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;


namespace BriveVik.Maps.Providers.MapApi.PhysicalMap.Browsing
{
    /// <summary>
    /// Listet die Collections der Map-API, die Vektorkacheln anbieten (Link auf ihre Tilesets),
    /// als Ebenen des Formats MAPAPI_TILES. Der DSN ist die Adresse der Tilesets; die Kachel-URL
    /// ermittelt MapApiTilesPhysicalMap beim Öffnen.
    /// </summary>
    internal class MapApiTilesBrowser : MapApiBaseBrowser
    {
        /// <summary>
        /// Link relation of a collection's vector tilesets; a collection without such a link in
        /// JSON is not listed.
        /// </summary>
        private const string TilesetsVectorRelType = "http://www.opengis.net/def/rel/ogc/1.0/tilesets-vector";

        public MapApiTilesBrowser() : base(MapApiTilesGeoFormat.Instance) { }

        #region BrowseProvider Methods

        /// <summary>
        /// Wie bei den Features die Collections; ist das Dokument eine Landing-Page, folgt
        /// MapApiClient.GetTilesCollections deren "data"-Link.
        /// </summary>
        protected override string GetDescribingDocLinkRelTypes()
        {
            return "http://www.opengis.net/def/rel/ogc/1.0/data";
        }

        protected override async Task InternalBrowseAsync(IBrowseContext browseContext, string baseUrl, string category, Link describingDoc, string pathPrefix)
        {
            // The token goes into the client, which uses it for its requests.
            string token = TokenProvider.GetToken(this.ServiceProvider);
            MapApiClient mapApiClient = new MapApiClient(token, baseUrl, category);
            TilesCollections? collections = null;
            if (describingDoc != null)
            {
                // ClearCache is passed on so that a refresh can bypass cached answers; without a
                // describing document, nothing is fetched and nothing is reported.
                collections = await mapApiClient.GetTilesCollections(describingDoc.Href, browseContext.ClearCache, browseContext.CancellationToken);
            }
            if (collections != null)
            {
                BrowseTiles(browseContext, collections, pathPrefix);
            }
        }

        private void BrowseTiles(IBrowseContext browseContext, TilesCollections tiles, string? pathPrefix)
        {
            string providerName = GeoDataFormat.Name;
            foreach (BaseCollection collection in tiles.Collections)
            {
                try
                {
                    // Nur Collections mit Vektorkacheln.
                    Link? tilesets = collection.Links.GetLink(TilesetsVectorRelType, "application/json");
                    if (tilesets == null)
                        continue;

                    Dictionary<string, List<string>> args = new Dictionary<string, List<string>>();
                    args.Set("Provider", providerName);
                    args.Set("DSN", tilesets.Href);
                    if (!string.IsNullOrEmpty(collection.Id))
                        args.Set("Layer", collection.Id);
                    if (!string.IsNullOrEmpty(collection.Title))
                        args.Set("Description", collection.Title);
                    PhysicalMapHelper.SetBoundingBox(args, collection.Extent);

                    BrowseResult browseResult = new BrowseResult();
                    browseResult.provider = providerName;
                    browseResult.type = BrowseResultType.Ebene;
                    // GetPath URL-encodes each segment, so the path is decoded here with
                    // FromHttpEncodedString.
                    browseResult.pathBase = BrowseResultPath.FromHttpEncodedString(GetPath(collection, pathPrefix));
                    browseResult.stand = collection.VersionText;
                    browseResult.styleName = Properties.Resources.Vektorkacheln;
                    // The layer name prefers MapTitle, then Title, and the description prefers
                    // Title, then Id. For example, with Title "Roads" and no MapTitle, both become
                    // "Roads".
                    browseResult.ebeneName = !string.IsNullOrEmpty(collection.MapTitle) ? collection.MapTitle : collection.Title;
                    browseResult.contentIdDescription = collection.Id;
                    browseResult.description = !string.IsNullOrEmpty(collection.Title) ? collection.Title : collection.Id;
                    browseResult.image = BrowseResultImageTypes.VectorTile;
                    // Vektorkacheln sind Hintergrundkarten.
                    browseResult.isAdditionalLayer = true;

                    // The bounding box is only set when a spatial extent exists and is always in
                    // WGS84 latitude/longitude, which boundingBoxProj names.
                    if (collection.Extent?.Spatial != null)
                    {
                        browseResult.boundingBox = collection.Extent.Spatial.ToLatLonBounds();
                        browseResult.boundingBoxProj = SpatialReference.LatLonWGS84.WktString;
                    }

                    // The display path is derived from the filled-in browseResult, so this comes
                    // after all fields are set, and the connection string is built last so that it
                    // contains Path.
                    args.Set("Path", BrowseResugaltaTix.GetDisplayPath(browseResult, true));
                    browseResult.connectionString = ConnectionStringParser.ToString(args);

                    browseContext.BrowseResultHandler(this, browseResult, new List<BrowseResult>() { browseResult });
                }
                catch (Exception ex)
                {
                    // collection?.Id keeps the message itself from throwing.
                    TraceHelper.TraceAndReportError($"Fehler beim Erzeugen des BrowseResult für Kachel-Collection {collection?.Id}: {ex.Message}", ex, true);
                }
            }
        }

        /// <summary>
        /// Collections ohne eigenen Pfad kommen in den Ordner "Hintergrundkarten".
        /// </summary>
        private static string GetPath(BaseCollection collection, string? pathPrefix)
        {
            if (!string.IsNullOrEmpty(collection.Path))
                return PhysicalMapHelper.GetPath(collection, null, pathPrefix);

            // A title such as "Main roads" is encoded as "Main+roads", and Id is used when Title
            // is empty.
            string path = HttpUtility.UrlEncode(Properties.Resources.Hintergrundkarten) + "/"
                + HttpUtility.UrlEncode(!string.IsNullOrEmpty(collection.Title) ? collection.Title : collection.Id);
            // The prefix is put in front unencoded and without a separator, so it must bring its
            // own trailing slash.
            if (!string.IsNullOrEmpty(pathPrefix))
                path = pathPrefix + path;
            return path;
        }
        #endregion
    }
}
