/*
 * A point given by lat and lng doubles, used as CircleItem's center.
 */
namespace BriveVik.B2BSelect.Models
{
    public class LatLng
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
