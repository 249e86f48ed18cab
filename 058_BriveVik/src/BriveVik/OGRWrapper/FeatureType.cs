using System;


namespace BriveVik.OGRWrapper {
    [Flags]
    public enum FeatureType : UInt32 {
        Unknown       = 0,
        Polygon       = 1,
        Polyline      = 2,
        MultiPolygon  = 4,
        Rings         = 8,
        Point         = 0x10,

        Mixed         = 0x100,

        Nongeometric  = 0x200,
        MultiPoint    = 0x400,

        /// <summary>
        /// Sets all low 16 bits, so it overlaps every other flag.
        /// </summary>
        Invalid       = 0xffff
    }
}
