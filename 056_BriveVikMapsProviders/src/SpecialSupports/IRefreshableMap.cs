/*
 * Reports whether a map can be refreshed, and closes or reopens it.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IRefreshableMap
    {
        #region Interface IRefreshableMap

        bool CanRefresh { get; }

        void CloseMap();
        void ReopenMap();

        #endregion
    }
}
