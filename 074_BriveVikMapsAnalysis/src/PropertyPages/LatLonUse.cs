/*
 * Internal enum with three cases: Unbrauchbar, Lat and Lon.
 */
namespace BriveVik.Maps.Analysis.PropertyPages
{
    internal enum LatLonUse
    {
        Unbrauchbar,
        Lat,
        Lon,
    }
}
