/*
 * Holds one process-wide flag, false by default, behind a static property; the static constructor
 * clears it and makes three Module1 calls once, before the type is first used.
 */
using System.Runtime.InteropServices;

namespace BriveVik.OGRWrapper.GeoTiff;

public partial class GeoTiff
{
    static GeoTiff()
    {
        s_witeTfw = false;
        Module1.amv();
        Module1.bei();
        Module1.amw();
    }

    public GeoTiff()
    {
    }

    public static bool WriteTfw
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return s_witeTfw;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            s_witeTfw = value;
        }
    }

    private static bool s_witeTfw;
}
