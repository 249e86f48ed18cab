using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using LTLibWin308 = BriveVik.Drawing.Winforms;
using MELRANIALibBMP = BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using System.Runtime.InteropServices;

namespace BriveVik.Common.Controls.Boxes
{
	/// <summary>
	/// Combobox to select a (desktop) folder.
	/// </summary>
	public partial class FolderComboBox: BriveVik.Common.Controls.Boxes.ImageComboBox
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		public FolderComboBox()
		{
			this.ImageRequested += FolderComboBox_ImageRequested;
		}

		void FolderComboBox_ImageRequested(object sender, object item, BriveVik.Drawing.Size preferredSize, out MELRANIALibBMP.IImage image)
		{
			// Every item in this box must be a _Dir; any other item type makes this cast throw.
			var folder = (_Dir) item;
			SHFILEINFO shinfo = new SHFILEINFO();
			image = null;

			// retrieve icon
			if (folder.UseCSIDL) {
				IntPtr pidl = IntPtr.Zero;
				// A nonzero result means no item ID list was produced, so the item is left without
				// an image.
				int hres = SHGetSpecialFolderLocation(this.Handle, folder.CSIDL, ref pidl);
				if (hres != 0) {
					return; // failed
				}

				SHGetFileInfo(pidl, 0, ref shinfo, (uint)Marshal.SizeOf(typeof(SHFILEINFO)), SHGFI.Icon | SHGFI.PIDL);
				Marshal.FreeCoTaskMem(pidl);
			} else {
				// Plain paths, including drive roots, are passed straight to the shell, with no
				// item ID list.
				SHGetFileInfo(folder.FullName, 0, ref shinfo, (uint)Marshal.SizeOf(typeof(SHFILEINFO)), SHGFI.Icon);
			}

			var icon = WinformsFactory.Default.CreateIcon(shinfo.hIcon);
			image = icon.ToBitmap();
		}


		/// <summary>
		/// Set or get the current folder.
		/// </summary>
		public string CurrentFolder {
			get {
				return m_currentFolder;
			}
			set {
				// Setting the same path again keeps the existing items and does not rebuild the
				// list.
				if (m_currentFolder == value) {
					return;
				}


				m_currentFolder = value;

				string[] directories = null;
				string root = null;

				// A null or empty path skips the root lookup, but the drive and special-folder
				// list is still rebuilt.
				if (!string.IsNullOrEmpty(m_currentFolder)) {
					root = Directory.GetDirectoryRoot(m_currentFolder);
				}

				directories = Directory.GetLogicalDrives();

				// The list always holds every logical drive followed by the three special folders,
				// whatever folder is set.
				Items.Clear();

				// list all logical drives
				foreach (var d in directories) {
					Items.Add(new _Dir(d));
				}

				// list special folders
				Items.Add(new _Dir(CSIDL.CSIDL_FAVORITES));
				Items.Add(new _Dir(CSIDL.CSIDL_MYDOCUMENTS));
				Items.Add(new _Dir(CSIDL.CSIDL_NETWORK));
			}
		}

		/// <returns>True if moved to parent, false otherwise.</returns>
		public bool MoveToParent() {
			// The current folder must not be null or empty, or the parent lookup throws.
			var parent = System.IO.Directory.GetParent(this.CurrentFolder);

			// At a drive root there is no parent, so the call reports false and nothing changes.
			if (parent == null || !parent.Exists) {
				return false;
			}

			CurrentFolder = parent.FullName;

			return true;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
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
