/*
 * Reports whether the option to rename layers applies to layout settings.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IApplyLayoutSettingsRenameRequest
    {
        #region Interface IApplyLayoutSettingsRenameRequest

        bool RenameLayerOption { get; }
        #endregion
    }
}
