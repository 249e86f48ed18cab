using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using BriveVik.Common.IO;
using BriveVik.Data.Providers.Properties;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Data.Providers
{
    /// <summary>
    /// Gemeinsame Methoden aller Dateiprovider
    /// </summary>
    public static class Helper
    {

        #region Fields (1) 

        /// <summary>
        /// Keys are lowercased original paths, so lookups ignore case; entries last for the process
        /// lifetime.
        /// </summary>
        private static Dictionary<string, string> m_FoundFiles = new Dictionary<string, string>();

        #endregion Fields 

        #region Methods (2) 

        /// <summary>
        /// Liefert den tatsächlichen Pfad zu einer Datei 
        /// </summary>
        /// <param name="wnd">Übergeordnetes Fenster</param>
        /// <param name="filename">Nach der Ausführung zeigt diese Referenz auf den Dateinamen</param>
        /// <param name="defaultExtension">Standarderweiterung</param>
        /// <param name="filter">Dateifilter (*.mdb|*.mdb|...)</param>
        public static bool FindFile(IWin32Window wnd, ref string filename, string defaultExtension, string filter)
        {
            if (BriveVik.Common.IO.FileHelper.Exists(filename))
                return true;

            // A null or empty name that does not exist throws instead of opening the dialog.
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentException();

            if (m_FoundFiles.ContainsKey(filename.ToLowerInvariant()))
            {
                string cached = m_FoundFiles[filename.ToLowerInvariant()];
                if (cached == null)
                    return false;
                filename = cached;
                return true;
            }

            if (wnd == null)
                wnd = Desktop.CurrentWindow;

            FindFileInfo Info = new FindFileInfo();
            Info.OldFilename = filename;
            Info.DefaultExtension = defaultExtension;
            Info.FileTypeDescription = Resources.Datei;
            Info.Filter = filter;
            Info.Owner = wnd.ToIWindow(); 
            Info.Sender = wnd;
            Info.SameFileOnly = false;
            Info.Title = Path.GetFileName(filename);
            bool FileFound = FileSearch.ShowFindFile(Info);
            if (FileFound)
            {
                // The key cannot already exist here because the cache was checked above, so Add
                // does not throw.
                m_FoundFiles.Add(filename.ToLowerInvariant(), Info.NewFilename);
                filename = Info.NewFilename;
                return FileFound;
            }

            // After a failed or cancelled search, the old path is cached mapped to null, so later
            // calls return false and the user is asked only once per session.
            if (!m_FoundFiles.ContainsKey(filename.ToLowerInvariant()))
                m_FoundFiles.Add(filename.ToLowerInvariant(), null);

            return FileFound;
        }

        public static void ResetFoundFile(string filename)
        {
            if (filename == null)
                return;

            // The entry is removed only while the file is still missing at its original path.
            if (m_FoundFiles.ContainsKey(filename.ToLowerInvariant()) && !File.Exists(filename))
            {
                m_FoundFiles.Remove(filename.ToLowerInvariant());
            }
        }

        #endregion Methods 
    }
}
