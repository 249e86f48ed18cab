/*
 * Provides the internal pieces of the FolderComboBox: the current folder field, the _Dir list
 * entry and declarations of three shell32 functions. A _Dir is either a file system path or a
 * shell folder identified by a CSIDL value, and its ToString gives the text shown for it. The
 * SHGetFileInfo overloads differ only in whether the item is given as a path string or as an item
 * ID list pointer.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using BriveVik.WinApi;

namespace BriveVik.Common.Controls.Boxes
{
    partial class FolderComboBox
    {
        private string m_currentFolder;

        /// <summary>
        /// One entry of the list: a drive (path) or a shell folder (CSIDL).
        /// </summary>
        internal class _Dir
        {
            /// <summary>
            /// A path entry leaves UseCSIDL false, so ToString returns this path unchanged.
            /// </summary>
            public _Dir(string fullName)
            {
                FullName = fullName;
            }

            /// <summary>
            /// A shell folder entry leaves FullName null; only CSIDL identifies it.
            /// </summary>
            public _Dir(ShFolder.CSIDL csidl)
            {
                CSIDL = csidl;
                UseCSIDL = true;
            }

            public string FullName { get; private set; }

            public ShFolder.CSIDL CSIDL { get; private set; }

            public bool UseCSIDL { get; private set; }

            public override string ToString()
            {
                if (!UseCSIDL)
                    return FullName;
                // Three folders get fixed German display names; any other CSIDL shows its enum
                // member name.
                switch (CSIDL)
                {
                    case ShFolder.CSIDL.FAVORITES:
                        return "Favoriten";
                    case ShFolder.CSIDL.MYDOCUMENTS:
                        return "Eigene Dokumente";
                    case ShFolder.CSIDL.NETWORK:
                        return "Netzwerk";
                    default:
                        return CSIDL.ToString();
                }
            }
        }

        /// <summary>
        /// Returns an HRESULT; the folder's item ID list pointer comes back through ppidl.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, ShFolder.CSIDL nFolder, ref IntPtr ppidl);

        /// <summary>
        /// Overload for an item given as an item ID list pointer rather than a path.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, ShFolder.SHGFI uFlags);

        /// <summary>
        /// Overload for an item given as a file system path.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, ShFolder.SHGFI uFlags);
    }
}
