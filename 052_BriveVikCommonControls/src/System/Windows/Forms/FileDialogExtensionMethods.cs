using BriveVik.Common.Controls.FileDialogs;
using BriveVik.Common.IO;
using BriveVik.Common.UIElements;


namespace System.Windows.Forms
{
    /// <summary>
    /// Provides extension methods to initialize file selection dialog boxes in a concise way.
    /// </summary>
    public static class FileDialogExtensionMethods
    {
        /// <summary>
        /// That function must be called before the actual ShowDialog function is called.
        /// 
        /// An empty or null filename will cause the file dialog use standard initial path.
        /// </summary>
        /// <param name="dlg"></param>
        /// <param name="filename">The file that should be displayed initially, this will extract the directory part
        /// and initially select the file part.</param>
        public static void InitializeWithFilename(this FileDialog dlg, string filename)
        {
            // Both values are cleared, so settings from an earlier use of the dialog do not carry
            // over.
            if (string.IsNullOrEmpty(filename))
            {
                dlg.InitialDirectory = "";
                dlg.FileName = "";
                return;
            }

            try
            {
                dlg.InitialDirectory = System.IO.Path.GetDirectoryName(filename);
                dlg.FileName = System.IO.Path.GetFileName(filename);
            }
            catch
            {
                // If the path cannot be split, the whole string is used as the file name with no
                // initial directory.
                dlg.InitialDirectory = "";
                dlg.FileName = filename;
            }
        }

        public static void InitializeWithFilename(this FileDialogArgs args, string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                args.InitialDirectory = "";
                args.Filename = "";
                return;
            }

            try
            {
                // This uses UrlPath, so the argument may be a URL as well as a file path.
                args.InitialDirectory = UrlPath.GetDirectoryName(filename);
                args.Filename = UrlPath.GetFileName(filename);
            }
            catch
            {
                args.InitialDirectory = "";
                args.Filename = filename;
            }
        }
    }
}
