/*
 * Lets an object supply its own bounding rectangle for a given mask.
 */
using BriveVik.Drawing;



namespace BriveVik.Maps.Providers.Masks
{
    public interface ICustomMaskBounds
    {
        #region Interface ICustomMaskBounds

        RectangleF GetCustomMaskBounds(IMask m);

        #endregion
    }

}
