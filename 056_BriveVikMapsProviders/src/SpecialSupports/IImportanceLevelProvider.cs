/*
 * Returns the importance of the implementing object as a double.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IImportanceLevelProvider
    {
        #region Interface IImportanceLevelProvider

        double GetImportance();
        #endregion
    }
}
