/*
 * Reports whether a uniform coordinates-per-meter factor exists and returns that factor.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IUniformCoordinatesPerMeterFactor
    {
        #region Interface IUniformCoordinatesPerMeterFactor

        bool HasUniformCoordinatesPerMeterFactor();
        double GetUniformCoordinatesPerMeterFactor();

        #endregion


    }
}
