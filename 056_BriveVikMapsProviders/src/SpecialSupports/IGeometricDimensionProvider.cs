/*
 * Returns the geometric dimension of the implementing object.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IGeometricDimensionProvider
    {
        #region Interface IGeometricDimensionProvider

        GeometricDimension GetGeometricDimension();
        #endregion
    }
}
