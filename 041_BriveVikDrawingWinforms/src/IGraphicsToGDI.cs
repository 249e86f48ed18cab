using System.Drawing;
using Base = System.Drawing;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// Exposes the System.Drawing Graphics behind a drawing surface so plain GDI+ code can draw on
    /// it.
    /// </summary>
    public interface IGraphicsToGDI
    {
        /// <summary>
        /// Mapps this Object to its System.Drawing-Representation.
        /// </summary>
        /// <returns>The System.Drawing.Graphics representation of this object.</returns>
        Base.Graphics ToGDI();
    }
}
