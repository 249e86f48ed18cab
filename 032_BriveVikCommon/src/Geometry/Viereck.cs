/*
 * Plain value type holding four corner points, with no checks on their order or shape.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Geometry
{
    public struct Viereck
    {
        public Punkt A { get; set; }
        public Punkt B { get; set; }
        public Punkt C { get; set; }
        public Punkt D { get; set; }
    }
}
