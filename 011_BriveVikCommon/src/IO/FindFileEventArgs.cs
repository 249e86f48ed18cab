using System.ComponentModel;

namespace BriveVik.Common.IO
{
    /// <summary>
    /// Raised when a file the program needs is not where it was; handlers may change the request
    /// in FindFileInfo or cancel the search.
    /// </summary>
    public class FindFileEventArgs : CancelEventArgs
    {
        public FindFileEventArgs(FindFileInfo findFileInfo)
        {
            FindFileInfo = findFileInfo;
        }

        /// <summary>
        /// The request; NewFilename holds the file found.
        /// </summary>
        public FindFileInfo FindFileInfo { get; private set; }
    }
}
