using BriveVik.Common.UIElements;

namespace BriveVik.Common.IO
{
    /// <summary>
    /// Describes a file that was not found at its stored place: what to look for, how to ask the
    /// user, and (after the search) the file that was chosen instead.
    /// </summary>
    public class FindFileInfo
    {
        public FindFileInfo()
        {
            AskBrowse = true;
        }

        /// <summary>
        /// Whether the user may browse for the file when it is not found by itself.
        /// </summary>
        public bool AskBrowse { get; set; }

        public string Title { get; set; }

        public string FileTypeDescription { get; set; }

        /// <summary>
        /// The stored file name that was not found.
        /// </summary>
        public string OldFilename { get; set; }

        /// <summary>
        /// The file found or chosen; null while none is found.
        /// </summary>
        public string NewFilename { get; set; }

        public string LinkFilename { get; set; }

        public string DefaultExtension { get; set; }

        public string Filter { get; set; }

        /// <summary>
        /// Only a file with the same name as OldFilename is accepted.
        /// </summary>
        public bool SameFileOnly { get; set; }

        public string InitialDirectory { get; set; }

        public string HelpKeyword { get; set; }

        public object Sender { get; set; }

        public IWindow Owner { get; set; }
    }
}
