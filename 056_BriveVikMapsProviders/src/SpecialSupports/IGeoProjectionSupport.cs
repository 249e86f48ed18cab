/*
 * Reports whether projecting is supported and projects using GeoProjectionArgs.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IGeoProjectionSupport
    {
        #region Interface IGeoProjectionSupport

        bool SupportsProjecting { get; }

        void ProjectTo(GeoProjectionArgs e);
        #endregion
    }

    

}
