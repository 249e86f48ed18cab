/*
 * Open-dialog settings, identical to the base FileDialogArgs defaults.
 */
namespace BriveVik.Common.Controls.FileDialogs
{
    public class OpenFileDialogArgs : FileDialogArgs
    {
    }
}
