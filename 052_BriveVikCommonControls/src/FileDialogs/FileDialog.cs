/*
 * Shows an open-file dialog: the system dialog when the caller or the registry switch asks for it,
 * otherwise the program's own dialog. The filename is written back into the caller's arguments
 * only on OK. If the own dialog was given plain `FileDialogArgs`, they are first copied into
 * `OpenFileDialogArgs`, and afterwards the filter index and recent list are copied back.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls.FileDialogs.UI;
using BriveVik.Common.Registry;

namespace BriveVik.Common.Controls.FileDialogs
{
    /// <summary>
    /// Shows the program's own file dialog, or the system dialog where the user chose it
    /// (<see cref="UseStandardFileDialogSwitch"/>) or the caller asks for it. On OK the chosen
    /// file is written back into the arguments.
    /// </summary>
    public static class FileDialog
    {
        public static readonly BoolRegistrySwitch UseStandardFileDialogSwitch =
            new BoolRegistrySwitch("Settings", "UseStandardFileDialog", false, BriveVik.Common.Registry.Registry.Default);

        public static DialogResult ShowOpenFileDialog(FileDialogArgs args, bool useStandardDialog)
        {
            // The switch is read on each call and defaults to false when no value is stored.
            if (useStandardDialog || UseStandardFileDialogSwitch.Value)
                return ShowStandardDialog(args, new OpenFileDialog { Multiselect = args.Multiselect, ShowReadOnly = args.ShowReadOnly });

            // The own dialog needs the open-specific arguments. Plain arguments are copied into a
            // fresh instance that is used only for this call.
            var openArgs = args as OpenFileDialogArgs;
            if (openArgs == null)
            {
                openArgs = new OpenFileDialogArgs();
                Copy(args, openArgs);
            }
            DialogResult result;
            using (var frm = FileOpenOrSaveDialog.CreateOpen(openArgs))
            {
                result = frm.ShowDialog(args.Parent);
                if (result == DialogResult.OK)
                    args.Filename = frm.PathSelected;
            }
            // Copied back whatever the result, so a filter chosen before cancelling is kept. The
            // filename was already set on OK above.
            if (!ReferenceEquals(openArgs, args))
            {
                args.FilterIndex = openArgs.FilterIndex;
                args.MRUList = openArgs.MRUList;
            }
            return result;
        }

        private static DialogResult ShowStandardDialog(FileDialogArgs args, System.Windows.Forms.FileDialog dlg)
        {
            using (dlg)
            {
                args.ApplyTo(dlg);
                var result = dlg.ShowDialog(args.Parent);
                // On cancel the arguments keep their earlier filename and filter index.
                if (result == DialogResult.OK)
                {
                    args.Filename = dlg.FileName;
                    args.FilterIndex = dlg.FilterIndex;
                }
                return result;
            }
        }

        /// <summary>
        /// Copies every setting the dialog reads. Of these, only `Filename`, `FilterIndex` and
        /// `MRUList` find their way back to the caller.
        /// </summary>
        private static void Copy(FileDialogArgs from, FileDialogArgs to)
        {
            to.Parent = from.Parent;
            to.Filename = from.Filename;
            to.Filter = from.Filter;
            to.InitialDirectory = from.InitialDirectory;
            to.DefaultExtension = from.DefaultExtension;
            to.Title = from.Title;
            to.MRUList = from.MRUList;
            to.FilterIndex = from.FilterIndex;
            to.CheckFileExists = from.CheckFileExists;
            to.CheckPathExists = from.CheckPathExists;
            to.AddExtension = from.AddExtension;
            to.DereferenceLinks = from.DereferenceLinks;
            to.OverwritePrompt = from.OverwritePrompt;
            to.ShowReadOnly = from.ShowReadOnly;
            to.RestoreDirectory = from.RestoreDirectory;
            to.Multiselect = from.Multiselect;
            to.SupportMultiDottedExtensions = from.SupportMultiDottedExtensions;
            to.DialogViewType = from.DialogViewType;
            to.IsFolderPicker = from.IsFolderPicker;
            to.HelpKeyword = from.HelpKeyword;
        }
    }
}
