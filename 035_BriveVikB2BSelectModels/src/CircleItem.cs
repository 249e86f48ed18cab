/*
 * A circular area given by a LatLng center and a radius.
 */
namespace BriveVik.B2BSelect.Models
{
    public class CircleItem
    {
        public LatLng center { get; set; }
        public double radius { get; set; }
    }
}
