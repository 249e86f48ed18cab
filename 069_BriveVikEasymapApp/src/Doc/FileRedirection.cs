/*
 * Resolves a missing file path step by step: the path itself, then a remembered redirection, then
 * the same file name in the folder of any earlier redirection, and last an open-file dialog owned
 * by the given window. A path that is found is written back through the ref parameter and stored
 * against the original path, so later lookups of that path skip the search. A cancelled dialog
 * marks the path as not found, so the user is not asked again until ResetFileStatus clears both
 * records for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.IO;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Finds files of a document that are no longer where the document says: a missing file is
    /// looked for in the folders of earlier redirections, otherwise the user is asked for it once.
    /// Answers are kept for the document's lifetime.
    /// </summary>
    public class FileRedirection : IFileRedirection
    {
        private readonly IWin32Window m_owner;
        /// <summary>
        /// Maps each original path to the path found for it. Keys compare ignoring case, so
        /// "C:\A.tif" and "c:\a.tif" share one entry.
        /// </summary>
        private readonly Dictionary<string, string> m_redirected = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Paths whose dialog was cancelled. They return false at once until they are reset.
        /// </summary>
        private readonly HashSet<string> m_notFound = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public FileRedirection(IWin32Window owner)
        {
            m_owner = owner;
        }

        public bool FoundFileOrRedirected(ref string filename, string defaultExtension, string filter)
        {
            if (string.IsNullOrEmpty(filename))
                return false;
            if (File.Exists(filename))
                return true;

            string redirected;
            // A remembered redirection counts only while its target still exists. Otherwise the
            // search below runs again and may overwrite the entry.
            if (m_redirected.TryGetValue(filename, out redirected) && File.Exists(redirected))
            {
                filename = redirected;
                return true;
            }
            // The user already gave up on this file.
            if (m_notFound.Contains(filename))
                return false;

            string name = Path.GetFileName(filename);
            // The file name is tried in each earlier redirection's folder, and the first hit wins.
            // After "D:\old\a.tif" was redirected to "E:\new\a.tif", a missing "D:\old\b.tif" is
            // found as "E:\new\b.tif" without a dialog.
            foreach (string earlier in m_redirected.Values)
            {
                string candidate = Path.Combine(Path.GetDirectoryName(earlier) ?? string.Empty, name);
                if (File.Exists(candidate))
                {
                    m_redirected[filename] = candidate;
                    filename = candidate;
                    return true;
                }
            }

            using (var dlg = new OpenFileDialog())
            {
                dlg.Title = string.Format("Datei \"{0}\" suchen", name);
                dlg.FileName = name;
                dlg.DefaultExt = defaultExtension ?? string.Empty;
                if (!string.IsNullOrEmpty(filter))
                    dlg.Filter = filter;
                // With CheckFileExists the dialog only accepts a file that exists, so an OK result
                // names an existing path.
                dlg.CheckFileExists = true;
                if (dlg.ShowDialog(m_owner) == DialogResult.OK)
                {
                    m_redirected[filename] = dlg.FileName;
                    filename = dlg.FileName;
                    return true;
                }
            }
            // Reached when the dialog is not confirmed. ResetFileStatus removes this mark.
            m_notFound.Add(filename);
            return false;
        }

        public void ResetFileStatus(string filename)
        {
            // Removing both records means the next lookup of this path searches again and may show
            // the dialog.
            if (string.IsNullOrEmpty(filename))
                return;
            m_redirected.Remove(filename);
            m_notFound.Remove(filename);
        }
    }
}
