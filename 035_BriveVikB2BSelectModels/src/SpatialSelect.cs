/*
 * A spatial filter made of circles, polygons, and arrays of ags8, ags5 and plz code strings.
 */
namespace BriveVik.B2BSelect.Models
{
    public class SpatialSelect
    {
        public CircleItem[] circles { get; set; }
        public string[] ags8 { get; set; }
        public string[] ags5 { get; set; }
        public string[] plz { get; set; }
        public PolygonItem[] polygons { get; set; }
    }
}
