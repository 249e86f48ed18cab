/*
 * Lists the image kinds a browse result can show, gives many of them alias names that share the
 * same value, and declares a provider that returns a XAML image definition for a key and size.
 */
namespace BriveVik.Maps.Providers.Browsing
{
    public enum BrowseResultImageTypes
    {
        /// <summary>
        /// Values are numbered by position from zero: Empty is 0, Area 2, Mixed 5 and
        /// Sachdatenstruktur 21. Inserting a member shifts every later value.
        /// </summary>
        Empty,
        Folder,
        Area,
        Line,
        Point,
        Mixed,
        TopoLinear,
        TopoAreal,
        MelraniaFree,
        Database,
        Databases,
        Server,
        InternetMap,
        RasterMap,
        LayerCollection,
        Style,
        VectorTile,
        Text,
        ShapeFile,
        StyleDirectory,
        Raumbezugsstruktur,
        Sachdatenstruktur,

        // Other names the callers use for the values above.
        None = Empty,
        /// <summary>
        /// Aliases add no new values, so there are 22 distinct values in all. Enum.ToString on 0
        /// may return any of Empty's names, so code should compare values rather than names.
        /// </summary>
        Keine = Empty,
        Unknown = Empty,
        Undefined = Empty,
        NoShape = Empty,
        Layer = Mixed,
        EBENE = Mixed,
        Polygon = Area,
        PolygonShape = Area,
        LayerPolygon = Area,
        MatteSurface = Area,
        Polyline = Line,
        PolylineShape = Line,
        LayerPolyline = Line,
        PointShape = Point,
        LayerPoint = Point,
        /// <summary>
        /// GeoTif is RasterMap (13), so a parsed "GeoTif" compares equal to RasterMap. MapService,
        /// TileMapServiceFile and WmtsFile all equal InternetMap (12).
        /// </summary>
        GeoTif = RasterMap,
        MapService = InternetMap,
        TileMapServiceFile = InternetMap,
        WmtsFile = InternetMap
    }
    public interface IBrowseResultImageProvider
    {
        #region Interface IBrowseResultImageProvider

        /// <summary>
        /// The key is a plain string rather than a BrowseResultImageTypes value, and the result is
        /// the XAML definition returned as text.
        /// </summary>
        string GetBrowseResultXamlImageDef(string imageKey, BriveVik.Drawing.Size s);
               #endregion
    }
}
