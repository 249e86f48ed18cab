/*
 * Declares two connection modes, Lines and Polygon, used within the Skia drawing layer.
 */
namespace BriveVik.Drawing.Skia
{
    internal enum ConnectionMode
    {
        Lines,
        Polygon
    }
}
