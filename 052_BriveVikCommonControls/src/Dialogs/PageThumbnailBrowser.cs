/*
 * Lists the files of a folder that match the dialog-style filter and draws their thumbnails in the
 * background. FillList runs on page activation, on leaving the folder box, on Enter, after
 * browsing, and when Folder changes while the page is visible. It merges the matches of all
 * patterns, adds one item per file and queues each item. A 10 ms timer then takes up to four items
 * per tick, draws each through the overridable GenerateThumbnail, fits it into a 64-pixel square
 * and appends it to the image list. The chosen path is kept in m_selectedFile, so it survives
 * refills and is selected again afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Drawing.Winforms;

using IImage = BriveVik.Drawing.IImage;
using Color = BriveVik.Drawing.Color;

using D = System.Drawing;

namespace BriveVik.Common.Controls.Dialogs
{
	/// <summary>
	/// Wizard page that lists the files of a folder matching <see cref="Filter"/> as thumbnails.
	/// Subclasses draw their own thumbnails through <see cref="GenerateThumbnail"/>.
	/// </summary>
	public class PageThumbnailBrowser : Wizard.WizardPage
	{
		protected Panel panel1;
		protected Button btnBrowse;
		protected TextBox txtFolder;
		protected ListView lstFiles;
		protected Panel panel2;
		protected Button btnOther;
		protected ImageList imageList1;
		private Label labelFolder;

		/// <summary>
		/// Shown for files whose thumbnail cannot be drawn.
		/// </summary>
		protected IImage _ImageUnavail;

		/// <summary>
		/// Never null. An empty filter yields the single pattern "*.*" in GetPatterns.
		/// </summary>
		private string m_filter = "";
		private string m_selectedFile;
		/// <summary>
		/// Items still waiting for a thumbnail, in list order; EndShowPage empties the queue.
		/// </summary>
		private readonly Queue<ListViewItem> m_pending = new Queue<ListViewItem>();
		private readonly Timer m_thumbnailTimer = new Timer();

		public event EventHandler CurrentSelectedFileChanged;

		public PageThumbnailBrowser()
		{
			InitializeComponent();

			// A plain white square, used whenever a file cannot be drawn.
			_ImageUnavail = WinformsFactory.Default.CreateBitmap(ImageSize, ImageSize);
			using (var g = WinformsFactory.Default.CreateGraphics(_ImageUnavail))
				g.Clear(Color.White);

			m_thumbnailTimer.Interval = 10;
			m_thumbnailTimer.Tick += ThumbnailTimer_Tick;
		}

		private void InitializeComponent()
		{
			this.panel1 = new Panel();
			this.labelFolder = new Label();
			this.txtFolder = new TextBox();
			this.btnBrowse = new Button();
			this.lstFiles = new ListView();
			this.panel2 = new Panel();
			this.btnOther = new Button();
			this.imageList1 = new ImageList();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.txtFolder);
			this.panel1.Controls.Add(this.btnBrowse);
			this.panel1.Controls.Add(this.labelFolder);
			this.panel1.Dock = DockStyle.Top;
			this.panel1.Height = 30;
			this.panel1.Name = "panel1";
			// 
			// labelFolder
			// 
			this.labelFolder.AutoSize = true;
			this.labelFolder.Location = new D.Point(3, 8);
			this.labelFolder.Name = "labelFolder";
			this.labelFolder.Text = "Ordner:";
			// 
			// txtFolder
			// 
			this.txtFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtFolder.Location = new D.Point(60, 5);
			this.txtFolder.Name = "txtFolder";
			this.txtFolder.Width = 300;
			this.txtFolder.TabIndex = 0;
			this.txtFolder.Leave += new EventHandler(this.txtFolder_Leave);
			this.txtFolder.KeyDown += new KeyEventHandler(this.txtFolder_KeyDown);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnBrowse.Location = new D.Point(366, 4);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new D.Size(30, 23);
			this.btnBrowse.TabIndex = 1;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new D.Size(ImageSize, ImageSize);
			// 
			// lstFiles
			// 
			this.lstFiles.Dock = DockStyle.Fill;
			this.lstFiles.HideSelection = false;
			this.lstFiles.LargeImageList = this.imageList1;
			this.lstFiles.MultiSelect = false;
			this.lstFiles.Name = "lstFiles";
			this.lstFiles.TabIndex = 2;
			this.lstFiles.View = View.LargeIcon;
			this.lstFiles.SelectedIndexChanged += new EventHandler(this.lstFiles_SelectedIndexChanged);
			this.lstFiles.DoubleClick += new EventHandler(this.lstFiles_DoubleClick);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnOther);
			this.panel2.Dock = DockStyle.Bottom;
			this.panel2.Height = 30;
			this.panel2.Name = "panel2";
			// 
			// btnOther
			// 
			this.btnOther.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnOther.AutoSize = true;
			this.btnOther.Location = new D.Point(3, 4);
			this.btnOther.Name = "btnOther";
			this.btnOther.TabIndex = 3;
			this.btnOther.Text = "Andere Datei...";
			this.btnOther.Click += new EventHandler(this.btnOther_Click);
			// 
			// PageThumbnailBrowser
			// 
			this.Controls.Add(this.lstFiles);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "PageThumbnailBrowser";
			this.Size = new D.Size(400, 300);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Edge length of the thumbnails in pixels.
		/// </summary>
		protected int ImageSize
		{
			// Used both for the image list size and as the square edge in FitThumbnail.
			get { return 64; }
		}

		/// <summary>
		/// The folder whose files are listed.
		/// </summary>
		public string Folder
		{
			get { return txtFolder.Text; }
			set
			{
				// Null counts as "". Setting the same text returns early and does not reload;
				// while the page is hidden, OnPageActivating fills the list later.
				if (txtFolder.Text == (value ?? ""))
					return;
				txtFolder.Text = value ?? "";
				if (Visible)
					FillList();
			}
		}

		/// <summary>
		/// File filter in the form of the file dialogs, e.g. "Bilder (*.png;*.emf)|*.png;*.emf".
		/// </summary>
		public string Filter
		{
			get { return m_filter; }
			set { m_filter = value ?? ""; }
		}

		/// <summary>
		/// The chosen file (from the list or through "Andere Datei...").
		/// </summary>
		public string SelectedFile
		{
			get { return m_selectedFile; }
			set
			{
				// Moves Folder to the file's directory, which refills the list if the page is
				// visible and the folder differs. It then selects the matching item and raises the
				// change event, even for null.
				m_selectedFile = value;
				if (!string.IsNullOrEmpty(value))
				{
					var dir = Path.GetDirectoryName(value);
					if (!string.IsNullOrEmpty(dir))
						Folder = dir;
				}
				SelectItem(value);
				OnCurrentSelectedFileChanged();
			}
		}

		/// <summary>
		/// The file selected in the list just now, else <see cref="SelectedFile"/>.
		/// </summary>
		public string CurrentSelectedFile
		{
			get
			{
				// The Tag of each item holds the full path set in FillList.
				if (lstFiles.SelectedItems.Count > 0)
					return lstFiles.SelectedItems[0].Tag as string;
				return m_selectedFile;
			}
		}

		protected virtual void OnCurrentSelectedFileChanged()
		{
			if (CurrentSelectedFileChanged != null)
				CurrentSelectedFileChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Draws the thumbnail of one file; the default loads the file as image.
		/// </summary>
		protected virtual IImage GenerateThumbnail(string filename)
		{
			try
			{
				// A null image or any exception falls back to the blank square, so the list always
				// gets an entry.
				return WinformsFactory.Default.CreateImage(filename) ?? _ImageUnavail;
			}
			catch (Exception)
			{
				return _ImageUnavail;
			}
		}

		/// <summary>
		/// Stops drawing thumbnails; called when the dialog closes.
		/// </summary>
		public void EndShowPage()
		{
			// Thumbnails already drawn stay in the list; only the waiting ones are dropped.
			m_thumbnailTimer.Stop();
			m_pending.Clear();
		}

		protected override void OnPageActivating()
		{
			base.OnPageActivating();
			FillList();
		}

		private string[] GetPatterns()
		{
			// The filter holds pairs "Text|Muster"; each pattern part may list several masks.
			var parts = m_filter.Split('|');
			var patterns = new List<string>();
			for (int i = 1; i < parts.Length; i += 2)
				patterns.AddRange(parts[i].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()));
			if (patterns.Count == 0)
				patterns.Add("*.*");
			return patterns.ToArray();
		}

		private void FillList()
		{
			// Stopping the queue first keeps old items from being drawn. Clearing the image list
			// makes the new indices start at 0.
			EndShowPage();
			lstFiles.BeginUpdate();
			try
			{
				lstFiles.Items.Clear();
				imageList1.Images.Clear();

				var folder = Folder;
				// A return here still runs EndUpdate, but it skips reselection and the timer.
				if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
					return;

				// A file matched by two patterns, such as "*.png" and "*.*", is listed once. Files
				// are sorted by full path, ignoring case.
				var files = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
				foreach (var pattern in GetPatterns())
					files.UnionWith(SafeGetFiles(folder, pattern));

				foreach (var file in files)
				{
					var item = new ListViewItem(Path.GetFileNameWithoutExtension(file));
					item.Tag = file;
					item.ToolTipText = file;
					lstFiles.Items.Add(item);
					m_pending.Enqueue(item);
				}
			}
			finally
			{
				lstFiles.EndUpdate();
			}
			// Restores the selection after the items were replaced.
			SelectItem(m_selectedFile);
			if (m_pending.Count > 0)
				m_thumbnailTimer.Start();
		}

		private static string[] SafeGetFiles(string folder, string pattern)
		{
			try
			{
				// Errors such as a denied folder or a bad pattern give no files for this pattern,
				// instead of failing the whole list.
				return Directory.GetFiles(folder, pattern);
			}
			catch (Exception)
			{
				return new string[0];
			}
		}

		private void SelectItem(string file)
		{
			foreach (ListViewItem item in lstFiles.Items)
			{
				// Comparison ignores case; a null or unknown file deselects every item.
				bool sel = string.Equals(item.Tag as string, file, StringComparison.OrdinalIgnoreCase);
				item.Selected = sel;
				if (sel)
					item.EnsureVisible();
			}
		}

		private void ThumbnailTimer_Tick(object sender, EventArgs e)
		{
			// A few thumbnails per tick keep the page responsive.
			for (int n = 0; n < 4 && m_pending.Count > 0; ++n)
			{
				var item = m_pending.Dequeue();
				// An item that is no longer in lstFiles is skipped without taking an image slot.
				if (item.ListView != lstFiles)
					continue;
				imageList1.Images.Add(FitThumbnail(GenerateThumbnail((string)item.Tag)));
				// Images are appended in the order the items are processed, so the last index
				// belongs to this item.
				item.ImageIndex = imageList1.Images.Count - 1;
			}
			if (m_pending.Count == 0)
				m_thumbnailTimer.Stop();
		}

		/// <summary>
		/// Centres the image in a square of <see cref="ImageSize"/>, keeping its aspect ratio.
		/// </summary>
		private D.Image FitThumbnail(IImage img)
		{
			// For example, a 200×100 image gives scale = min(64/200, 64/100) = 0.32. It is drawn
			// 64×32 at (0, 16).
			var bmp = new D.Bitmap(ImageSize, ImageSize);
			var gdi = img.ToGDI() ?? _ImageUnavail.ToGDI();
			// If neither image converts, or its size is zero, an empty transparent bitmap is used.
			if (gdi == null || gdi.Width <= 0 || gdi.Height <= 0)
				return bmp;
			using (var g = D.Graphics.FromImage(bmp))
			{
				float scale = Math.Min((float)ImageSize / gdi.Width, (float)ImageSize / gdi.Height);
				float w = gdi.Width * scale, h = gdi.Height * scale;
				g.InterpolationMode = D.Drawing2D.InterpolationMode.HighQualityBicubic;
				g.DrawImage(gdi, (ImageSize - w) / 2, (ImageSize - h) / 2, w, h);
			}
			return bmp;
		}

		private void lstFiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Deselection, as during a refill or in SelectItem, keeps the previous m_selectedFile.
			if (lstFiles.SelectedItems.Count == 0)
				return;
			m_selectedFile = lstFiles.SelectedItems[0].Tag as string;
			OnCurrentSelectedFileChanged();
		}

		private void lstFiles_DoubleClick(object sender, EventArgs e)
		{
			// A double-click on a file finishes the wizard directly.
			if (lstFiles.SelectedItems.Count > 0 && ParentWizard != null)
				ParentWizard.GoFinish();
		}

		private void txtFolder_Leave(object sender, EventArgs e)
		{
			FillList();
		}

		private void txtFolder_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter reloads the list and marks the key handled, with its key press suppressed.
			if (e.KeyCode == Keys.Enter)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				FillList();
			}
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (var dlg = new FolderBrowserDialog())
			{
				dlg.SelectedPath = Folder;
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					// Setting the text box directly and calling FillList reloads the list even
					// when the chosen path equals the current one, which the Folder setter would
					// skip.
					txtFolder.Text = dlg.SelectedPath;
					FillList();
				}
			}
		}

		private void btnOther_Click(object sender, EventArgs e)
		{
			using (var dlg = new OpenFileDialog())
			{
				// Without a filter, the file dialog offers all files.
				dlg.Filter = string.IsNullOrEmpty(m_filter) ? "Alle Dateien (*.*)|*.*" : m_filter;
				dlg.InitialDirectory = Folder;
				if (dlg.ShowDialog(this) == DialogResult.OK)
					SelectedFile = dlg.FileName;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_thumbnailTimer.Dispose();
				imageList1.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
