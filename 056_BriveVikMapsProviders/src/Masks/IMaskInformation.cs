/*
 * Returns one piece of mask information as text for the requested type.
 */
namespace BriveVik.Maps.Providers.Masks
{
    public interface IMaskInformation
    {
        #region Interface IMaskInformation

        string GetInformationalProperties(MaskInformationTypes mit);

        #endregion
    }
}
