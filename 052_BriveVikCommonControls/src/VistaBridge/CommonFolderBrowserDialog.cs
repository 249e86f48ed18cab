using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace BriveVik.Common.Controls.VistaBridge
{
    /// <summary>
    /// Wrapper for select folder dialog. 
    /// </summary>
    /// <remarks>
    /// The codepack VistaFolderBrowserDialog, which is recommended by microsoft, automatically 
    /// selects the sub folders within the currently selected folder
    /// </remarks>
    public class CommonFolderBrowserDialog
    {
        #region Properties
        /// <summary>
        /// Gets or sets the selected path property.
        /// </summary>
        public string SelectedPath { get; set; }

        /// <summary>
        /// Get/set the description property.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Get/set the rootfolder property.
        /// </summary>
        public Environment.SpecialFolder RootFolder { get; set; }

        /// <summary>
        /// RootFolder and ShowNewFolderButton are only honoured by the classic dialog.
        /// </summary>
        public bool ShowNewFolderButton { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="owner">owner window</param>
        /// <returns>Result of the dialog</returns>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            // The newer dialog is used only with a non-null owner. A null owner always gets the
            // classic dialog.
            if (OSVersionCheck.IsVistaOrAbove && owner != null)
            {
                return ShowDialogVista(owner);
            }
            else
            {
                return ShowDialogOld(owner);
            }
        }

        private DialogResult ShowDialogVista(IWin32Window owner)
        {
            Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog cofd = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
            cofd.EnsurePathExists = true;
            cofd.IsFolderPicker = true;
            cofd.Multiselect = false;
            // Both the initial and the default directory start at SelectedPath.
            cofd.InitialDirectory = SelectedPath;
            cofd.NavigateToShortcut = true;
            cofd.RestoreDirectory = true;
            cofd.DefaultDirectory = this.SelectedPath;
            if (!string.IsNullOrEmpty(this.Description))
            {
                cofd.Title = this.Description;
            }
            Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult result = cofd.ShowDialog(owner == null ? IntPtr.Zero : owner.Handle);
            // Only Cancel maps to Cancel, and any other result reports OK. SelectedPath is changed
            // only on Ok.
            DialogResult dr = result == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Cancel ? DialogResult.Cancel : DialogResult.OK;
            if (result == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
            {
                string filename = cofd.FileName;
                // On Windows vista the result may be a file. We will select the parent folder then,
                // since we don't have a parameter to indicate, that we want to select a single file.
                if (OSVersionCheck.IsVistaOrAbove && !OSVersionCheck.IsWin7OrAbove && !string.IsNullOrEmpty(filename) && !Directory.Exists(filename))
                {
                    filename = Path.GetDirectoryName(filename);
                }
                SelectedPath = filename;
            }
            cofd.Dispose();
            return dr;
        }

        private DialogResult ShowDialogOld(IWin32Window owner)
        {
            FolderBrowserDialog fd = new FolderBrowserDialog();
            fd.SelectedPath = this.SelectedPath;
            fd.Description = this.Description;
            fd.RootFolder = this.RootFolder;
            fd.ShowNewFolderButton = ShowNewFolderButton;
            DialogResult dr = fd.ShowDialog(owner);
            // Copied back whatever the dialog result is.
            this.SelectedPath = fd.SelectedPath;
            fd.Dispose();
            return dr;
        }
        #endregion

    }
}
