/*
 * Declares a public class that has no members.
 */
using BriveVik.Drawing;


namespace BriveVik.Geometry
{
        public class PointFExtensions
    {

    }
}
