using System.Drawing;
using Base = System.Drawing;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// Interaction with a brush registered in Drawing's Factory.
    /// (When using BriveVik.Drawing) the brush can be used across
    /// the whole range of the BriveVik namespaces.
    /// </summary>
    public interface IRegisteredBrush
    {
        /// <summary>
        /// Converts this instance to a System.Drawing-Pendant
        /// </summary>
        /// <returns>a pendant to this brush in System.Drawing.Brush</returns>
        Base.Brush ToGDI();
        /// <summary>
        /// Converts a System.Drawing.Brush into a registered brush.
        /// </summary>
        /// <returns>A newly registered brush.</returns>
        Brush FromGDI();
    }
}
