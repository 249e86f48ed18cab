/*
 * Collects media type strings as compile-time constants, so content negotiation and link types
 * compare against one spelling instead of repeated literals; being const, their values are copied
 * into callers at compile time, so changing one requires rebuilding the code that uses it.
 */
namespace CYRINO.OgcApi.Models
{
    public static class MediaTypes
    {
        public const string VectorTile = "application/vnd.mapbox-vector-tile";
        public const string Json = "application/json";
        public const string GeoJson = "application/geo+json";
        /// <summary>
        /// Holds the same OGC relation URI as RelTypes.TileSetsVector rather than a media type
        /// string.
        /// </summary>
        public const string TileSetVector = "http://www.opengis.net/def/rel/ogc/1.0/tilesets-vector";
        public const string Xml = "application/xml";
        public const string SldStyle = "application/vnd.ogc.sld+xml";
        public const string Sld11Style = "application/vnd.ogc.se+xml";
        public const string MbStyle = "application/vnd.mapbox.style+json";
        public const string GeoserverMbStyle = "application/vnd.geoserver.mbstyle+json";
        public const string Html = "text/html";
        public const string Png = "image/png";
        public const string Gif = "image/gif";
        public const string Jpeg = "image/jpeg";
        /// <summary>
        /// Includes a version parameter, so an exact string comparison only matches a value
        /// carrying that same parameter.
        /// </summary>
        public const string OpenApi30 = "application/vnd.oai.openapi+json;version=3.0";
        public const string Geopackage = "application/geopackage+sqlite3";
        public const string DistanceMatrix = "application/dmx+octet-stream";
        public const string ZippedShapefile = "application/vnd.shp+zip";
        public const string Kml = "application/vnd.google-earth.kml+xml";
        public const string ZippedKml = "application/vnd.google-earth.kml+xml+zip";
        public const string ZippedGeoJson = "application/vnd.geo+json+zip";
        public const string ZippedTab = "application/x-mapinfo+zip";
        public const string ZippedTopoJson = "application/vnd.topo+json+zip";
    }
}
