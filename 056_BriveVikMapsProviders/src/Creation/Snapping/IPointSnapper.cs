/*
 * Maps a point to a snapped point of the same PointF type.
 */
using BriveVik.Drawing;


namespace BriveVik.Maps.Providers.Creation.Snapping
{
    public interface IPointSnapper
    {
        #region Interface IPointSnapper

        PointF Snap(PointF f);

        #endregion
    }
}
