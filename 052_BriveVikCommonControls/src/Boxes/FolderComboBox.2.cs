/*
 * Lists every logical drive plus three special shell folders (favorites, documents, network) and
 * supplies each entry's icon from the Windows shell. Setting CurrentFolder rebuilds the item list.
 * The image handler resolves icons either by path or by special-folder ID. MoveToParent walks one
 * level up through the same setter.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO;

using BriveVik.WinApi;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;


namespace BriveVik.Common.Controls.Boxes
{
    public partial class FolderComboBox : ImageComboBox
    {
        #region Konstruktor und allgemeines

        public FolderComboBox()
        {
            // Hooks the shell icon lookup into the base class's image request so each item can be
            // drawn with its icon.
            ImageRequested += new RequestImageDelegate(FolderComboBox_ImageRequested);
        }

        #endregion
        #region Windows-API-Aufruf-Wrappers

        private void FolderComboBox_ImageRequested(object sender, object item, BriveVik.Drawing.Size preferredSize, out IImage image)
        {
            // The CurrentFolder setter only adds _Dir items; any other item type would throw
            // InvalidCastException here.
            _Dir dir = (_Dir)item;
            SHFILEINFO info = new SHFILEINFO();
            // Stays null when the special-folder lookup fails below, leaving the item without an
            // image.
            image = null;

            IIcon icon;
            if (dir.UseCSIDL)
            {
                IntPtr pidl = IntPtr.Zero;

                var retVal = SHGetSpecialFolderLocation(
                    this.Handle,
                    dir.CSIDL,
                    ref pidl);
                // A nonzero HRESULT means no PIDL was produced, so there is nothing to query or
                // free.
                if (retVal != 0)
                    return;

                // SHGFI_PIDL makes SHGetFileInfo treat the first argument as an item ID list
                // instead of a path string.
                SHGetFileInfo(pidl, 0,
                    ref info,
                    (uint)Marshal.SizeOf(typeof(SHFILEINFO)),
                    ShFolder.SHGFI.SHGFI_ICON | ShFolder.SHGFI.SHGFI_PIDL);
                // The PIDL is shell-allocated memory and is released only after SHGetFileInfo has
                // used it.
                Marshal.FreeCoTaskMem(pidl);
            }
            else
            {
                SHGetFileInfo(
                    dir.FullName, 0,
                    ref info,
                    (uint)Marshal.SizeOf(typeof(SHFILEINFO)),
                    ShFolder.SHGFI.SHGFI_ICON);
            }

            icon = WinformsFactory.Default.CreateIcon(info.hIcon);
            image = icon.ToBitmap();
        }

        #endregion
        #region Eigenschaften

        public string CurrentFolder
        {
            get
            {
                return this.m_currentFolder;
            }
            set
            {
                // Assigning an equal value returns early and skips the rebuild.
                if (this.m_currentFolder == value)
                    return;
                this.m_currentFolder = value;
                if (!string.IsNullOrEmpty(this.m_currentFolder))
                {
                    string root = Directory.GetDirectoryRoot(this.m_currentFolder);
                }
                string[] drives = Directory.GetLogicalDrives();
                // The list is cleared first, so repeated assignments do not accumulate duplicate
                // drives.
                this.Items.Clear();
                foreach (string drive in drives)
                {
                    this.Items.Add(new FolderComboBox._Dir(drive));
                }
                // Misc items
                this.Items.Add(new FolderComboBox._Dir(WinApi.ShFolder.CSIDL.CSIDL_FAVORITES));
                this.Items.Add(new FolderComboBox._Dir(WinApi.ShFolder.CSIDL.CSIDL_MYDOCUMENTS));
                this.Items.Add(new FolderComboBox._Dir(WinApi.ShFolder.CSIDL.CSIDL_NETWORK));
            }
        }

        #endregion
        #region Methoden

        /// <summary>
        /// Setzt <see cref=" CurrentFolder"/> auf den Elternordner wenn ein solcher
        /// existiert sonst wird false geliefert.
        /// </summary>
        /// <returns>True </returns>
        public bool MoveToParent()
        {
            // Requires a non-empty CurrentFolder; for a root such as "C:\" GetParent returns null
            // and the method yields false.
            DirectoryInfo parentDir = Directory.GetParent(this.CurrentFolder);
            if (parentDir == null || !parentDir.Exists)
                return false;
            // Assigning through the property also rebuilds the items.
            this.CurrentFolder = parentDir.FullName;
            return true;
        }

        #endregion
        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Vom Windows-Forms-Designer generierter Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
