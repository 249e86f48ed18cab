/*
 * Carries common file-dialog settings between callers and WinForms dialogs. ApplyTo pushes the
 * stored values into an existing FileDialog, and FromWin32FileDialog builds the reverse copy,
 * choosing the save or open subclass from the dialog's runtime type. After a dialog closes,
 * AddSelectedFileToMru records the chosen file name in the attached MRU list.
 */
using BriveVik.Common.Utilities;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.FileDialogs
{
    public class FileDialogArgs
    {
        public IWin32Window Parent { get; set; }
        public string Filename { get; set; }
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultExtension { get; set; }
        public string Title { get; set; }
        public IMRUList MRUList { get; set; }
        /// <summary>
        /// One-based, like FileDialog.FilterIndex, so 1 selects the first description/pattern pair
        /// of Filter.
        /// </summary>
        public int FilterIndex { get; set; } = 1;
        public bool CheckFileExists { get; set; } = true;
        public bool CheckPathExists { get; set; } = true;
        public bool AddExtension { get; set; } = true;
        public bool DereferenceLinks { get; set; } = true;
        public bool OverwritePrompt { get; set; } = true;
        public bool ShowReadOnly { get; set; }
        public bool RestoreDirectory { get; set; }
        public bool Multiselect { get; set; }
        public bool SupportMultiDottedExtensions { get; set; }
        public DialogViewTypes DialogViewType { get; set; }
        public bool IsFolderPicker { get; set; }

        public string HelpKeyword { get; set; }

        /// <summary>
        /// Copies settings onto dlg; Parent, MRUList, ShowReadOnly, Multiselect, DialogViewType,
        /// IsFolderPicker and HelpKeyword are not written here.
        /// </summary>
        public void ApplyTo(System.Windows.Forms.FileDialog dlg)
        {
            dlg.InitialDirectory = InitialDirectory;
            dlg.Filter = Filter;
            dlg.FileName = Filename;
            dlg.DefaultExt = DefaultExtension;
            dlg.AddExtension = AddExtension;
            dlg.DereferenceLinks = DereferenceLinks;
            dlg.CheckPathExists = CheckPathExists;
            dlg.CheckFileExists = CheckFileExists;
            dlg.RestoreDirectory = RestoreDirectory;
            dlg.SupportMultiDottedExtensions = SupportMultiDottedExtensions;
            dlg.FilterIndex = FilterIndex;

            // A null or empty Title leaves the dialog's current title in place instead of clearing
            // it.
            if (!string.IsNullOrEmpty(Title))
            {
                dlg.Title = Title;
            }
            if (dlg is SaveFileDialog sfd)
            {
                sfd.OverwritePrompt = OverwritePrompt;
            }
        }

        public static FileDialogArgs FromWin32FileDialog(System.Windows.Forms.FileDialog dlg)
        {
            // Defaults to the open variant; a SaveFileDialog swaps in SaveFileDialogArgs, whose
            // constructor's CheckFileExists = false is then overwritten by the copy from dlg
            // below.
            FileDialogArgs result = new OpenFileDialogArgs();

            if (dlg is SaveFileDialog sfd)
            {
                result = new SaveFileDialogArgs();
                result.OverwritePrompt = sfd.OverwritePrompt;
            }

            result.InitialDirectory = dlg.InitialDirectory;
            result.Filter = dlg.Filter;
            result.Filename = dlg.FileName;
            result.DefaultExtension = dlg.DefaultExt;
            result.AddExtension = dlg.AddExtension;
            result.DereferenceLinks = dlg.DereferenceLinks;
            result.CheckFileExists = dlg.CheckFileExists;
            result.CheckPathExists = dlg.CheckPathExists;
            result.RestoreDirectory = dlg.RestoreDirectory;
            result.SupportMultiDottedExtensions = dlg.SupportMultiDottedExtensions;
            result.FilterIndex = dlg.FilterIndex;
            return result;
        }
    }

    public static class FileDialogArgsExtensions
    {
        public static void AddSelectedFileToMru(this FileDialogArgs e)
        {
            // Does nothing when the args object or its MRU list is null, or the file name is null
            // or empty.
            if (e?.MRUList != null && !string.IsNullOrEmpty(e.Filename))
            {
                e.MRUList.AddFile(e.Filename, false);
            }
        }
    }
}
