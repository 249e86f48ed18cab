/*
 * Names the two coordinate axes, latitude as 0 and longitude as 1.
 */
namespace BriveVik.Easymap.App.CalculatedData.Geocoding
{
    public enum LatLon
    {
        Lat = 0,
        Lon = 1
    }
}
