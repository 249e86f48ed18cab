using BriveVik.Drawing;

namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// used to transform a color to another color
    /// </summary>
    /// <param name="c">a Color</param>
    /// <returns>a transformed Color</returns>
    public delegate Color ColorTransformation(Color c);
}
