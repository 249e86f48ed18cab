/*
 * Returns the physical key of the implementing object as a string.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IPhysicalKey
    {
        #region Interface IPhysicalKey

        string GetPhysicalKey();
        #endregion

    }

}
