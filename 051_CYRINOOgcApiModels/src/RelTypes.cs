/*
 * Gathers link relation types as constants, mixing plain names such as self or license with OGC
 * relation URIs. Some relations appear in both forms, for example Data and DataUri, Conformance
 * and ConformanceUri, Styles and StylesUri, so a link can be built with either spelling. As with
 * any const, callers compile the value in, so an edit only takes effect once they are rebuilt.
 */
namespace CYRINO.OgcApi.Models
{
    public static class RelTypes
    {
        public const string TileSetsVector = "http://www.opengis.net/def/rel/ogc/1.0/tilesets-vector";
        public const string TileSetsMap = "http://www.opengis.net/def/rel/ogc/1.0/tilesets-map";
        /// <summary>
        /// A plain name, unlike the OGC URIs around it.
        /// </summary>
        public const string TileMatrixSet = "tileMatrixSet";
        public const string Queryables = "http://www.opengis.net/def/rel/ogc/1.0/queryables";
        public const string TilingScheme = "http://www.opengis.net/def/rel/ogc/1.0/tiling-scheme";
        public const string TilingSchemes = "http://www.opengis.net/def/rel/ogc/1.0/tiling-schemes";
        public const string Processes = "http://www.opengis.net/def/rel/ogc/1.0/processes";
        public const string Stylesheet = "stylesheet";
        public const string Styles = "styles";
        public const string StylesUri = "http://www.opengis.net/def/rel/ogc/1.0/styles";
        public const string DescribedBy = "describedBy";
        public const string Self = "self";
        public const string Item = "item";
        public const string Items = "items";
        public const string Data = "data";
        public const string DataUri = "http://www.opengis.net/def/rel/ogc/1.0/data";
        public const string Conformance = "conformance";
        public const string ConformanceUri = "http://www.opengis.net/def/rel/ogc/1.0/conformance";
        public const string ServiceDoc = "service-doc";
        public const string ServiceDesc = "service-desc";
        public const string Download = "download";
        public const string Enclosure = "enclosure";
        public const string DependsOn = "dependsOn";
        public const string References = "references";
        public const string License = "license";
        public const string About = "about";

        /// <summary>
        /// Relations for process execution and job tracking; Status is a plain name while the
        /// others are OGC URIs.
        /// </summary>
        public const string Execute = "http://www.opengis.net/def/rel/ogc/1.0/execute";
        public const string JobList = "http://www.opengis.net/def/rel/ogc/1.0/job-list";
        public const string Results = "http://www.opengis.net/def/rel/ogc/1.0/results";
        public const string Exceptions = "http://www.opengis.net/def/rel/ogc/1.0/exceptions";
        public const string Status = "status";
    }
}
