/*
 * Chooser dialog mode: Open is 0 and Save is 1.
 */
namespace BriveVik.Common.UIServices
{
    public enum FileChooserTypes
    {
        Open,
        Save
    }
}
