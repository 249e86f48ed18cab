/*
 * Lists the logical drives plus the Favorites, My Documents and Network shell folders in an
 * ImageComboBox, and loads each item's icon from the shell when it is requested. Setting
 * CurrentFolder rebuilds the list, and MoveToParent sets it to the parent directory. The
 * ImageRequested handler turns each _Dir item into a bitmap, using the shell location for special
 * folders and the file path for drives.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using BriveVik.WinApi;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Combobox that also displays drives. With icons best of course
    /// </summary>
    public partial class FolderComboBox : ImageComboBox
    {
        public FolderComboBox()
        {
            ImageRequested += new RequestImageDelegate(FolderComboBox_ImageRequested);
        }

        /// <summary>
        /// Every item must be a _Dir, since the cast throws otherwise. preferredSize is not used;
        /// the bitmap comes from the shell's icon at its own size.
        /// </summary>
        private void FolderComboBox_ImageRequested(object sender, object item, BriveVik.Drawing.Size preferredSize, out BriveVik.Drawing.IImage image)
        {
            _Dir dir = (_Dir)item;
            SHFILEINFO shFileInfo = new SHFILEINFO();
            image = null;

            BriveVik.Drawing.IIcon icon;
            if (dir.UseCSIDL)
            {
                IntPtr idList = IntPtr.Zero;
                // A special folder is resolved to an ID list first; a nonzero HRESULT returns
                // early and leaves image null. The ID list is freed with FreeCoTaskMem once
                // SHGetFileInfo has used it.
                int hresult = SHGetSpecialFolderLocation(this.Handle, dir.CSIDL, ref idList);
                if (hresult != 0)
                    return;

                SHGetFileInfo(idList, 0, ref shFileInfo, (uint)Marshal.SizeOf(typeof(SHFILEINFO)), ShFolder.SHGFI.ICON | ShFolder.SHGFI.PIDL);
                Marshal.FreeCoTaskMem(idList);
            }
            else
            {
                SHGetFileInfo(dir.FullName, 0, ref shFileInfo, (uint)Marshal.SizeOf(typeof(SHFILEINFO)), ShFolder.SHGFI.ICON);
            }

            icon = WinformsFactory.Default.CreateIcon(shFileInfo.hIcon);

            image = icon.ToBitmap();
        }

        /// <summary>
        /// An equal value does nothing. Otherwise the list is rebuilt: the drives in the order
        /// Directory.GetLogicalDrives returns them, then the three shell folders. The folder itself
        /// is not added as an item, and a null or empty value skips the root lookup.
        /// </summary>
        public string CurrentFolder
        {
            get
            {
                return m_currentFolder;
            }
            set
            {
                if (m_currentFolder == value)
                    return;

                m_currentFolder = value;

                string[] logicalDrives = null;
                string root = null;
                if (!String.IsNullOrEmpty(m_currentFolder))
                {
                    root = Directory.GetDirectoryRoot(m_currentFolder);
                }
                logicalDrives = Directory.GetLogicalDrives();
                Items.Clear();
                foreach (string drive in logicalDrives)
                {
                    Items.Add(new _Dir(drive));
                }
                Items.Add(new _Dir(ShFolder.CSIDL.FAVORITES));
                Items.Add(new _Dir(ShFolder.CSIDL.MYDOCUMENTS));
                Items.Add(new _Dir(ShFolder.CSIDL.NETWORK));
            }
        }

        /// <summary>
        /// Directory.GetParent returns null at a root, so "C:\" gives false and nothing changes,
        /// while "C:\a\b" becomes "C:\a". The parent must also exist, and setting CurrentFolder
        /// rebuilds the list.
        /// </summary>
        public bool MoveToParent()
        {
            DirectoryInfo parent = Directory.GetParent(CurrentFolder);
            var result = false;
            if (parent != null && parent.Exists)
            {
                CurrentFolder = parent.FullName;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
