/*
 * A named map provider tied to a geo data format, with a validity check.
 */
namespace BriveVik.Maps.Providers
{
    public interface IMapProvider
    {
        #region Interface IMapProvider

        string Name { get; }
        IGeoDataFormat GeoDataFormat { get; }

        bool IsValid();

        #endregion
    }
}
