/*
 * Save-dialog settings; unlike the base, new instances skip the file-exists check.
 */
namespace BriveVik.Common.Controls.FileDialogs
{
    public class SaveFileDialogArgs : FileDialogArgs
    {
        public SaveFileDialogArgs() : base()
        {
            CheckFileExists = false;
        }
    }
}
