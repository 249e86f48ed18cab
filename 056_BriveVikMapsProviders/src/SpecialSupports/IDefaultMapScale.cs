/*
 * Reports whether a default map scale exists and returns it as a double.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IDefaultMapScale
    {
        #region Interface IDefaultMapScale
        bool CanGetDefaultMapScale();

        double GetDefaultMapScale();

        #endregion
    }
}
