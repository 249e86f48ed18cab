/*
 * A dialog where the user picks an image from a thumbnail browser, the clipboard or a given Image,
 * previews it, and chooses a colorize mode and a color for it. The text box holds the current
 * source name, and CurrentImage turns that name into an image: it reads the file lazily and falls
 * back to the default image. Every change of source runs DisplaySelectedImage, then
 * AutoChooseColorizeMode, then raises ImageSourceChanged, so listeners see the refreshed preview,
 * mode and color. Window messages also reach a FileDialogExtender through WndProc.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.Controls.Dialogs;

using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Properties;
using BriveVik.GDI.Interop;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Graphics.TransparentImage.UI
{
	using Graphics = System.Drawing.Graphics;
	using Metafile = System.Drawing.Imaging.Metafile;
	using Resources = BriveVik.Common.Controls.Properties.Resources;

	public partial class TransparentImageDlg : Form, ITransparentImageDlg
	{
		/// <summary>
		/// Sees every window message of this form through WndProc; the constructor switches it on
		/// with an extended, large-icon view.
		/// </summary>
		FileDialogExtender _extender = new FileDialogExtender();

		protected  System.Windows.Forms.GroupBox groupBox1;
		protected  System.Windows.Forms.TextBox textBoxFilename;
		protected  System.Windows.Forms.PictureBox pictureBoxPreview;
		protected  System.Windows.Forms.Button btnBrowse;
		protected  System.Windows.Forms.GroupBox groupBox2;
		protected  System.Windows.Forms.RadioButton radioButtonDoNothing;
		protected  System.Windows.Forms.RadioButton radioButtonReplaceOne;
		protected  System.Windows.Forms.RadioButton radioButtonColorize;
		protected  System.Windows.Forms.Button btnChangeReplacementColor;
		protected  System.Windows.Forms.Panel panel1;
		protected  System.Windows.Forms.CheckBox checkBoxEmbedPicture;
		protected Button btnOk;
		protected Button btnCancel;
    protected Button btnCopy;
    protected Button btnPaste;
    protected Button btnSaveMetafile;
    private ContextMenuStrip contextMenuStripPreview;
    private ToolStripMenuItem toolStripMenuItemSaveCurrent;
    private IContainer components;
    private OpenFileDialog openFileDialog1;
    private ColorDialog colorDialog1;
    private ErrorProvider errorProvider1;
    private ToolTip toolTip1;

		public TransparentImageDlg()
		{
			InitializeComponent();
			_extender.Enabled = true;
			_extender.DialogViewType = (FileDialogExtender.DialogViewTypes)(FileDialogExtender.DialogViewTypes.Extended | FileDialogExtender.DialogViewTypes.LargeIcons);
			openFileDialog1.RestoreDirectory = true;
			// FileName is still empty here, so the preview shows the default image and the embed
			// box ends up checked and disabled.
			DisplaySelectedImage();
			// Lets the form's KeyDown see Ctrl+C and Ctrl+V before the focused child control does.
			KeyPreview = true;
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);

			_extender.WndProc(ref m);
		}


		public string Filter
		{
			get
			{
				return openFileDialog1.Filter;
			}
			set
			{
				openFileDialog1.Filter = value;
			}
		}


		/// <summary>
		/// The getter returns the text box, not openFileDialog1.FileName. The setter always updates
		/// the dialog's name, but it skips the refresh and the event when the text is unchanged. It
		/// does not call AutoChooseColorizeMode.
		/// </summary>
		public string FileName
		{
			get
			{
				return textBoxFilename.Text;
			}
			set
			{
				openFileDialog1.FileName = value;

				if (textBoxFilename.Text == value)
					return;

				textBoxFilename.Text = value;
				DisplaySelectedImage();
				if(ImageSourceChanged!=null)
					ImageSourceChanged(this, EventArgs.Empty);
			}
		}

		public string InitialDirectory
		{
			get
			{
				return openFileDialog1.InitialDirectory;
			}
			set
			{
				openFileDialog1.InitialDirectory = value;
			}
		}

    private string m_nullValueFileName = null;
		/// <summary>
		/// A name treated like an empty one by CurrentImage. Setting it while the text box is empty
		/// also assigns it as FileName, which refreshes the preview and raises ImageSourceChanged.
		/// </summary>
		public string NullValueFileName
		{
			get
			{
				return m_nullValueFileName;
			}
			set
			{
        m_nullValueFileName = value;
        if (string.IsNullOrEmpty(textBoxFilename.Text))
          FileName = m_nullValueFileName;
			}
		}

		public bool EmbedImage
		{
			get
			{
				return checkBoxEmbedPicture.Checked;
			}
			set
			{
				checkBoxEmbedPicture.Checked = value;
			}
		}

		/// <summary>
		/// Kept in colorDialog1; panel1 paints itself with it as a color swatch.
		/// </summary>
		public Color Color
		{
			get
			{
				return colorDialog1.Color;
			}
			set
			{
				colorDialog1.Color = value;
			}
		}

		/// <summary>
		/// Checked in a fixed order: Colorize, then TreatAsOneImage, else DoNothing. The setter
		/// maps any other value to DoNothing.
		/// </summary>
		public ColorizeMode ColorizeMode
		{
			get
			{
				if (this.radioButtonColorize.Checked)
					return ColorizeMode.Colorize;
				if (this.radioButtonReplaceOne.Checked)
					return ColorizeMode.TreatAsOneImage;
				return ColorizeMode.DoNothing;
			}
			set
			{
				switch (value)
				{
					case ColorizeMode.Colorize:
						this.radioButtonColorize.Checked = true;
						break;
					case ColorizeMode.TreatAsOneImage:
						this.radioButtonReplaceOne.Checked = true;
						break;
					default:
						this.radioButtonDoNothing.Checked = true;
						break;
				};
			}
		}

		private void panel1_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(this.Color);
		}

		private void btnChangeReplacementColor_Click(object sender, EventArgs e)
		{
			// On cancel the old color stays and the swatch is not repainted.
			if (colorDialog1.ShowDialog(this) == DialogResult.Cancel)
				return;
			panel1.Invalidate();
		}

		public event EventHandler ImageSourceChanged;

		/// <summary>
		/// Only the folder, filter and title of openFileDialog1 are used; the ThumbnailBrowser does
		/// the picking. The text box is written directly, so this handler refreshes, re-chooses the
		/// mode and raises the event itself, even when the same file is chosen again.
		/// </summary>
		private void btnBrowse_Click(object sender, EventArgs e)
		{
			var lastFolder = openFileDialog1.InitialDirectory;
			ThumbnailBrowser dlg = new ThumbnailBrowser();
			dlg.Folder = lastFolder;
			dlg.Filter = Filter;
			dlg.Text = openFileDialog1.Title;
			dlg.SelectedFile = this.textBoxFilename.Text;
			var result = dlg.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				textBoxFilename.Text = dlg.SelectedFile;
				openFileDialog1.InitialDirectory= dlg.Folder;
				DisplaySelectedImage();
				AutoChooseColorizeMode();
				if (ImageSourceChanged != null)
					ImageSourceChanged(this, EventArgs.Empty);
			}
		}

		private Image m_image = TransparentImage.DefaultImage.ToGDI();
		// The file m_image was read from; null for an image given, pasted or the default one.
		private string m_imageFileName;

		/// <summary>
		/// The getter returns m_image as it stands while FileName is empty, equals
		/// NullValueFileName or names a missing file. A given or pasted image therefore shows only
		/// in those cases. Otherwise the named file is loaded and replaces it.
		/// </summary>
		public Image CurrentImage
		{
			get
			{
				if (string.IsNullOrEmpty(FileName) || FileName == m_nullValueFileName || !File.Exists(FileName))
				{
					if (m_image == null)
						m_image = TransparentImage.DefaultImage.ToGDI();

					return m_image;
				}
				// A real file is loaded once while its name stays; the image read before from
				// another file is released when the new one replaces m_image.
				if (FileName == m_imageFileName)
					return m_image;
				try
				{
					var image = Image.FromFile(FileName);
					// Only an image that this getter read from a file is disposed; a given or
					// pasted one is left to its owner.
					if (m_imageFileName != null)
						m_image.Dispose();
					m_image = image;
					m_imageFileName = FileName;
					errorProvider1.SetError(this.textBoxFilename, "");
				}
				catch
				{
					// no picture
					m_image = TransparentImage.DefaultImage.ToGDI();
					// Leaving the name null makes the next read try the file again, so the error
					// mark stays until the file loads.
					m_imageFileName = null;
					errorProvider1.SetError(this.textBoxFilename, Resources.InvalidImage);
				}
				return m_image;
			}
			// The new image shows only if FileName is empty, equals NullValueFileName or names a
			// missing file.
			set
			{
				m_image = value;
				m_imageFileName = null;
				DisplaySelectedImage();
				AutoChooseColorizeMode();

				if (ImageSourceChanged != null)
					ImageSourceChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// For a metafile, the first brush color is preferred when Fuchsia is not among the used
		/// brush colors, and Fuchsia is returned when it is. With no brush colors, or when
		/// enumeration fails, the centre pixel of a 50x50 rendering is used, pixel (25,25). A
		/// Bitmap gives its centre pixel, e.g. (50,30) for 101x60. Any other Image leaves bmp null,
		/// GetPixel throws, and Fuchsia is returned.
		/// </summary>
		public static Color GetTransparencyColorCandidate(Image img)
		{
			Bitmap bmp = null;
			if (img is Metafile)
			{
				bmp = new Bitmap(50, 50);
				Graphics gfx = Graphics.FromImage(bmp);
				gfx.SmoothingMode = SmoothingMode.None;
				gfx.DrawImage(img, new RectangleF(0, 0, 50, 50));
				try
				{
					Color[] usedColors = MetafileProcessing.GetUsedBrushColors((Metafile)img);
					if (usedColors.Length > 0 && Array.IndexOf(usedColors, Color.Fuchsia) < 0)
						return usedColors[0];
					if (Array.IndexOf(usedColors, Color.Fuchsia) >= 0)
						return Color.Fuchsia;
				}
				catch
				{
				}
			}
			else
				if (img is Bitmap)
				bmp = (Bitmap)img;
			try
			{
				return bmp.GetPixel(bmp.Width / 2, bmp.Height / 2);
			}
			catch{}
			return Color.Fuchsia;
		}

		/// <summary>
		/// A mode of DoNothing is kept as the user's choice. Otherwise metafiles get
		/// TreatAsOneImage and other images get Colorize, and the color is reset from the new
		/// image.
		/// </summary>
		protected void AutoChooseColorizeMode()
		{
			if (ColorizeMode == ColorizeMode.DoNothing)
				return;

			if (CurrentImage is Metafile)
				ColorizeMode = ColorizeMode.TreatAsOneImage;
			else
				ColorizeMode = ColorizeMode.Colorize;

			this.Color = GetTransparencyColorCandidate (CurrentImage);
			panel1.Invalidate();

		}

		protected void DisplaySelectedImage()
		{
			this.pictureBoxPreview.Image = CurrentImage;
			// The embed box is enabled only when FileName is an existing file. Without one it is
			// forced on; once checked, it stays checked.
			this.checkBoxEmbedPicture.Enabled = File.Exists(FileName);
			this.checkBoxEmbedPicture.Checked = this.checkBoxEmbedPicture.Checked || !File.Exists(FileName);

      btnSaveMetafile.Enabled = pictureBoxPreview.Image is Metafile;
		}

		private void pictureBoxPreview_Click(object sender, EventArgs e)
		{}

		private void btnPaste_Click(object sender, EventArgs e)
		{
			if (!Clipboard.ContainsImage() && !Clipboard.ContainsData(DataFormats.EnhancedMetafile))
				return;

			using(var waitCursor=new WaitCursor())
			{
				Image img = null;
				// When the clipboard holds both formats, the enhanced metafile wins; the clone is
				// the image the dialog keeps.
				if (Clipboard.ContainsData(DataFormats.EnhancedMetafile))
				{
					// Hint: Warning: Clipboard.GetImage doesn't work for Metafiles, use the enhanced version
					img = ClipboardMetafileHelper.GetEnhMetafileFromClipboard(IntPtr.Zero);
					img = (Metafile)img.Clone();
				}
				else
					img = Clipboard.GetImage();
								
				// A failed read leaves the current source untouched.
				if (img == null)
					return;
				this.m_image=img;
				this.m_imageFileName = null;
				// The label names no existing file, so CurrentImage keeps returning the pasted
				// image. openFileDialog1.FileName is not changed.
				this.textBoxFilename.Text = string.Format(Resources.EingefuegtAusZwischenablage0, DateTime.Now.ToString ("dd.MM.yyyy, HH-mm-ss"));
				checkBoxEmbedPicture.Checked = true;
				checkBoxEmbedPicture.Enabled = false;
				DisplaySelectedImage();
				AutoChooseColorizeMode();
				if (ImageSourceChanged != null)
					ImageSourceChanged(this, EventArgs.Empty);
			}
		}

		private void btnCopy_Click(object sender, EventArgs e)
		{
			var img = this.CurrentImage;
			if (img == null)
				return;
			// Metafiles go through the helper; other images are placed with copy set to true, so
			// they stay on the clipboard after the process exits.
			using(new WaitCursor())
			{
				if (img is Metafile)
					ClipboardMetafileHelper.PutEnhMetafileOnClipboard(IntPtr.Zero, (Metafile)img, true);
				else
					Clipboard.SetDataObject(img, true);
			}

		}

		private void TransparentImageDlg_Activated(object sender, EventArgs e)
		{
			// Checked on every activation, since the clipboard may have changed while the user was
			// in another window.
			bool imgCanBePasted = Clipboard.ContainsImage() || Clipboard.ContainsData(DataFormats.EnhancedMetafile);
			this.btnPaste.Enabled = imgCanBePasted;
		}

		private void TransparentImageDlg_Load(object sender, EventArgs e)
		{
			// Runs again after the caller has set its properties, so the mode, the color and the
			// first event come from the final image.
			DisplaySelectedImage();
			AutoChooseColorizeMode();
			if (ImageSourceChanged != null)
  			ImageSourceChanged(this, EventArgs.Empty);
		}

		private void btnSaveMetafile_Click(object sender, EventArgs e)
		{
      if (!(this.pictureBoxPreview.Image is Metafile))
        return;
      SaveFileDialog sd = new SaveFileDialog();
      sd.AddExtension = true;
      sd.Filter = "Enhanced Metafile (*.emf)|*.emf";
      sd.DefaultExt = ".emf";
      sd.FileName = this.FileName;
      sd.CheckPathExists = true;
      if (sd.ShowDialog(this) == DialogResult.OK)
      {
        // Exceptions from creating or writing the file are not caught here; the stream is still
        // closed if writing throws.
        var fs = File.Create(sd.FileName);
        try
        {
          ClipboardMetafileHelper.SaveEnhMetafileToStream((Metafile)this.pictureBoxPreview.Image, fs);
        }
        finally
        {
          fs.Close();
        }
      }
		}

		private void TransparentImageDlg_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
		}

		private void TransparentImageDlg_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+C and Ctrl+V run the same handlers as the buttons.
			if (e.Control && e.KeyCode == Keys.C)
			{
				btnCopy_Click(sender, e);
				e.Handled = true;
			}
			if (e.Control && e.KeyCode == Keys.V)
			{
				btnPaste_Click(sender, e);
				e.Handled = true;
			}
		}

    private void toolStripMenuItemSaveCurrent_Click(object sender, EventArgs e)
    {
      if (this.CurrentImage == null)
        return;
      if (this.FileName == null)
        return;

      var exte = Path.GetExtension(this.FileName);
      SaveFileDialog sd = new SaveFileDialog();
      sd.AddExtension = true;
      sd.FileName = this.FileName;
      sd.CheckPathExists = true;
      // The filter is built from the current extension, e.g. ".png" gives "*.png".
      sd.Filter = String.Format("{0}-Dateien (*{0})|*{0}", exte);
      sd.DefaultExt = exte;
      if (sd.ShowDialog(this) != DialogResult.OK)
        return;
      try
      {
        if (CurrentImage is Metafile)
        {
          var fs = File.Create(sd.FileName);
          try
          {
            ClipboardMetafileHelper.SaveEnhMetafileToStream((Metafile)this.pictureBoxPreview.Image, fs);
          }
          finally
          {
            fs.Close();
          }
        }
        else
          CurrentImage.Save(sd.FileName);
      }
      catch (Exception ex)
      {          
        // Save errors are traced instead of reaching the user as an exception.
        TraceHelper.TraceError(ex, true);
      }

    }
	}
}
