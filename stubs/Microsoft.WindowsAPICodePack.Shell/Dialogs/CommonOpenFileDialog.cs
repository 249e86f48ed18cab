// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog from the Windows API Code Pack
// (Microsoft.WindowsAPICodePack.Shell.dll), which no registry serves. Only the members called by
// 052 VistaBridge/CommonFolderBrowserDialog (folder picking) are here; the dialog is shown with the
// Windows Forms FolderBrowserDialog (IsFolderPicker) or OpenFileDialog.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    public class CommonOpenFileDialog : IDisposable
    {
        public bool EnsurePathExists { get; set; }
        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }
        public string InitialDirectory { get; set; }
        public bool NavigateToShortcut { get; set; }
        public bool RestoreDirectory { get; set; }
        public string DefaultDirectory { get; set; }
        public string Title { get; set; }
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog(IntPtr ownerWindowHandle)
        {
            IWin32Window owner = ownerWindowHandle == IntPtr.Zero ? null : new OwnerWindow(ownerWindowHandle);
            string start = string.IsNullOrEmpty(InitialDirectory) ? DefaultDirectory : InitialDirectory;
            DialogResult dr;
            // In folder mode, Multiselect, EnsurePathExists, NavigateToShortcut and
            // RestoreDirectory go unused. The Code Pack passes them to the shell dialog as
            // options.
            if (IsFolderPicker)
            {
                using (var fbd = new FolderBrowserDialog())
                {
                    fbd.Description = Title;
                    fbd.SelectedPath = start ?? string.Empty;
                    dr = owner != null ? fbd.ShowDialog(owner) : fbd.ShowDialog();
                    if (dr == DialogResult.OK)
                        FileName = fbd.SelectedPath;
                }
            }
            else
            {
                using (var ofd = new OpenFileDialog())
                {
                    ofd.Title = Title;
                    ofd.InitialDirectory = start;
                    ofd.Multiselect = Multiselect;
                    ofd.CheckPathExists = EnsurePathExists;
                    ofd.DereferenceLinks = !NavigateToShortcut;
                    ofd.RestoreDirectory = RestoreDirectory;
                    dr = owner != null ? ofd.ShowDialog(owner) : ofd.ShowDialog();
                    if (dr == DialogResult.OK)
                        FileName = ofd.FileName;
                }
            }
            return dr == DialogResult.OK ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }

        /// <summary>
        /// Disposing does nothing here, while the Code Pack class releases its native dialog.
        /// </summary>
        public void Dispose()
        {
        }

        private sealed class OwnerWindow : IWin32Window
        {
            public OwnerWindow(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
