using System;
using System.IO;
using System.Windows.Forms;

namespace BriveVik.Common.IO
{
    /// <summary>
    /// Looks for a file that is not at its stored place: first the <see cref="FindFile"/>
    /// handlers, then the stored file name in the initial directory and beside the link file, and
    /// last (when <see cref="FindFileInfo.AskBrowse"/> is set) an open-file dialog.
    /// </summary>
    public static class FileSearch
    {
        /// <summary>
        /// Raised first for every search; a handler may set NewFilename or cancel the search.
        /// </summary>
        public static event FindFileEventHandler FindFile;

        /// <summary>
        /// Returns true when a file was found; it is then in <see cref="FindFileInfo.NewFilename"/>.
        /// </summary>
        public static bool ShowFindFile(FindFileInfo info)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            var handler = FindFile;
            if (handler != null)
            {
                var e = new FindFileEventArgs(info);
                handler(info.Sender, e);
                if (e.Cancel)
                    return false;
                if (IsAcceptable(info, info.NewFilename))
                    return true;
            }

            // The file under its stored name in the places it is most likely moved to.
            string name = Path.GetFileName(info.OldFilename ?? string.Empty);
            if (!string.IsNullOrEmpty(name))
            {
                foreach (string dir in new[] { info.InitialDirectory, GetDirectory(info.LinkFilename) })
                {
                    if (string.IsNullOrEmpty(dir))
                        continue;
                    string candidate = Path.Combine(dir, name);
                    if (IsAcceptable(info, candidate))
                    {
                        info.NewFilename = candidate;
                        return true;
                    }
                }
            }

            if (!info.AskBrowse)
                return false;

            using (var dlg = new OpenFileDialog())
            {
                dlg.Title = info.Title;
                dlg.Filter = string.IsNullOrEmpty(info.Filter) ? BuildFilter(info) : info.Filter;
                dlg.DefaultExt = info.DefaultExtension;
                dlg.FileName = name;
                dlg.CheckFileExists = true;
                dlg.InitialDirectory = !string.IsNullOrEmpty(info.InitialDirectory)
                    ? info.InitialDirectory
                    : GetDirectory(info.OldFilename);
                while (dlg.ShowDialog(info.Owner?.ToNative() as IWin32Window) == DialogResult.OK)
                {
                    if (IsAcceptable(info, dlg.FileName))
                    {
                        info.NewFilename = dlg.FileName;
                        return true;
                    }
                    // With SameFileOnly another file name is not accepted; the dialog opens again.
                }
            }
            return false;
        }

        private static bool IsAcceptable(FindFileInfo info, string filename)
        {
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
                return false;
            if (!info.SameFileOnly)
                return true;
            return string.Equals(Path.GetFileName(filename), Path.GetFileName(info.OldFilename ?? string.Empty),
                StringComparison.OrdinalIgnoreCase);
        }

        private static string GetDirectory(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return null;
            try
            {
                return Path.GetDirectoryName(filename);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// "Description (*.ext)|*.ext" from the default extension, or all files without one.
        /// </summary>
        private static string BuildFilter(FindFileInfo info)
        {
            string ext = info.DefaultExtension;
            if (string.IsNullOrEmpty(ext))
                ext = Path.GetExtension(info.OldFilename ?? string.Empty);
            if (string.IsNullOrEmpty(ext))
                return "*.*|*.*";
            if (!ext.StartsWith("."))
                ext = "." + ext;
            string description = string.IsNullOrEmpty(info.FileTypeDescription) ? ext : info.FileTypeDescription;
            return string.Format("{0} (*{1})|*{1}|*.*|*.*", description, ext);
        }
    }
}
