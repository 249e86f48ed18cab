/*
 * Event data that carries three file names, an original file and an old and a new copy of it. They
 * are fixed at construction and exposed through read-only properties.
 */
using System;

namespace BriveVik.Common.IO
{
    public class FileChangedEventArgs : EventArgs
    {
        public FileChangedEventArgs(string originalFilename, string oldCopyFilename, string newCopyFilename)
        {
            m_OriginalFilename = originalFilename;
            m_OldCopyFilename = oldCopyFilename;
            m_NewCopyFilename = newCopyFilename;
        }

        /// <summary>
        /// Stored exactly as given; nothing here checks for null or empty names.
        /// </summary>
        string m_OriginalFilename;
        string m_OldCopyFilename;
        string m_NewCopyFilename;
        public string OriginalFilename
        {
            get { return m_OriginalFilename; }
        }

        public string OldCopyFilename
        {
            get { return m_OldCopyFilename; }
        }

        public string NewCopyFilename
        {
            get { return m_NewCopyFilename; }
        }
    }
}
