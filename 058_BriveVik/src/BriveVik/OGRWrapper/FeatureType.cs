/*
 * Names geometry kinds as combinable bit flags, where Z variants add Has25D to a base kind and
 * several names share a value.
 */
using System;


namespace BriveVik.OGRWrapper {
    /// <summary>
    /// Values combine with bitwise OR, so HasFlag(Unknown) is always true because Unknown is zero.
    /// </summary>
    [Flags]
    public enum FeatureType : UInt32 {
        Unknown       = 0,
        Polygon       = 1,
        Polyline      = 2,
        MultiPolygon  = 4,
        Rings         = 8,
        Point         = 0x10,

        /// <summary>Beschriftungsobjekte (z.B. MapInfo-Texte).</summary>
        Text          = 0x20,

        Mixed         = 0x100,

        Nongeometric  = 0x200,
        MultiPoint    = 0x400,

        /// <summary>Gemischte Geometrien (wkbUnknown, wkbGeometryCollection).</summary>
        GeometryCollection = 0x800,

        /// <summary>Kennzeichen für Geometrien mit Z-Werten.</summary>
        Has25D        = 0x1000,
        /// <summary>
        /// Polygon25D is 0x1001, so (value &amp; Has25D) != 0 detects Z values for any kind.
        /// </summary>
        Polygon25D    = Polygon | Has25D,
        Polyline25D   = Polyline | Has25D,
        MultiPoint25D = MultiPoint | Has25D,

        /// <summary>
        /// These aliases share values, so converting 2 to text may give any of its four names.
        /// </summary>
        NoGeometry    = Nongeometric,
        Line          = Polyline,
        LineString    = Polyline,
        PolygonFeature  = Polygon,
        PolylineFeature = Polyline,

        /// <summary>
        /// 0xffff sets every defined bit, so Invalid.HasFlag(Polygon) is true.
        /// </summary>
        Invalid       = 0xffff
    }
}
