/*
 * Gives read and write access to the outer bound polygon of an infinite mask.
 */
using BriveVik.Geometry;


namespace BriveVik.Maps.Providers.Masks
{
    public interface IInfiniteMaskOutbound
    {
        #region Interface IInfiniteMaskOutbound

        PolyPolygonF MaskOutbound { get; set; }

        #endregion
    }
}
