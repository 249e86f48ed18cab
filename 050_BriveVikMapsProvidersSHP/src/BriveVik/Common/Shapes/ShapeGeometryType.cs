namespace BriveVik.Common.Shapes
{
    /// <summary>
    /// Shape types of the ESRI shapefile format, as stored at byte 32 of the .shp header.
    /// </summary>
    public enum ShapeGeometryType
    {
        NullShape = 0,
        PointShape = 1,
        PolyLineShape = 3,
        PolygonShape = 5,
        MultiPointShape = 8,
        PointZShape = 11,
        PolyLineZShape = 13,
        PolygonZShape = 15,
        MultiPointZShape = 18,
        PointMShape = 21,
        PolyLineMShape = 23,
        PolygonMShape = 25,
        MultiPointMShape = 28,
        MultiPatchShape = 31
    }
}
