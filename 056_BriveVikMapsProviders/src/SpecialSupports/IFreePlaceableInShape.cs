/*
 * Exposes the polygon within which placement is allowed.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IFreePlaceableInShape
    {
        #region Interface IFreePlaceableInShape

        BriveVik.Geometry.PolyPolygonF AllowedPlacementShape { get; }
        #endregion
    }
}
