/*
 * Shows thumbnails of the symbols in a recently used list and reports a pick through
 * ImageSelected, after storing it in TransparentImage. FillList builds the list once per window
 * handle: it draws each thumbnail and preselects the entry that matches the current image. For
 * that reason MruList, TransparentImage and EqualityComparer must be set before the handle exists.
 * A thumbnail click stores a clone of that entry. The more button opens either the full symbol
 * editor or a plain file dialog, and its result is added to the program-wide list, which is then
 * saved.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using D = System.Drawing;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Drop-down of the recently used symbols (<see cref="TransparentImageMruList"/>); a click on
	/// one picks it, "Weitere..." opens the full symbol dialog. Each pick raises
	/// <see cref="ImageSelected"/>.
	/// </summary>
	[ToolboxItem(false)]
	public class TransparentImagePicker : UserControl
	{
		/// <summary>
		/// The edge length used for both the ImageList cells and the bitmaps drawn for them.
		/// </summary>
		private const int ThumbSize = 32;

		private readonly ListView listView;
		private readonly ImageList imageList;
		private readonly Button buttonMore;
		private TransparentImage m_image;

		public TransparentImagePicker()
		{
			// 32-bit colour depth keeps the alpha of the transparent thumbnail backgrounds.
			imageList = new ImageList { ImageSize = new D.Size(ThumbSize, ThumbSize), ColorDepth = ColorDepth.Depth32Bit };
			listView = new ListView
			{
				Dock = DockStyle.Fill,
				View = View.LargeIcon,
				LargeImageList = imageList,
				MultiSelect = false,
				HideSelection = false,
				BorderStyle = BorderStyle.None,
			};
			buttonMore = new Button { Text = "Weitere...", Dock = DockStyle.Bottom, Height = 24 };

			listView.ItemActivate += listView_ItemActivate;
			// MouseClick picks the item under a single click. ItemActivate covers activation of
			// the selected item, for example with Enter.
			listView.MouseClick += listView_MouseClick;
			buttonMore.Click += buttonMore_Click;

			// The fill control is added first. Docking is laid out starting from the last-added
			// control, so the button takes the bottom strip and the list fills the rest.
			Controls.Add(listView);
			Controls.Add(buttonMore);
			Size = new D.Size(240, 200);
		}

		/// <summary>
		/// Services of the property grid, used for the full symbol dialog.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IServiceProvider EditServiceProvider { get; set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TransparentImage TransparentImage
		{
			get { return m_image; }
			set { m_image = value; }
		}

		/// <summary>
		/// List the picker offers; the program-wide list when not set.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TransparentImageMruList MruList { get; set; }

		/// <summary>
		/// Compares the current image with the list entries to mark the selected one; Equals when
		/// not set.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Collections.Generic.IEqualityComparer<TransparentImage> EqualityComparer { get; set; }

		private TransparentImageMruList CurrentMruList
		{
			get { return MruList ?? TransparentImageMruList.Instance; }
		}

		public event EventHandler ImageSelected;

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			FillList();
		}

		public override D.Size GetPreferredSize(D.Size proposedSize)
		{
			// Allows at least one row even for an empty list, 6 thumbnails per row and at most 4
			// rows. For example, 8 symbols give 2 rows and a height of 2 * 56 + 24 + 4 = 140. The
			// width is always 6 * 44 plus the scroll bar width, whatever proposedSize says.
			int count = Math.Max(1, CurrentMruList.Count);
			int perRow = 6;
			int rows = Math.Min(4, (count + perRow - 1) / perRow);
			int width = perRow * (ThumbSize + 12) + SystemInformation.VerticalScrollBarWidth;
			int height = rows * (ThumbSize + 24) + buttonMore.Height + 4;
			return new D.Size(width, Math.Max(proposedSize.Height, height));
		}

		private void FillList()
		{
			listView.BeginUpdate();
			try
			{
				// Both lists are cleared together, so each item's image index (Images.Count - 1
				// right after its add) points at its own thumbnail.
				listView.Items.Clear();
				imageList.Images.Clear();
				var mru = CurrentMruList;
				for (int i = 0; i < mru.Count; i++)
				{
					var ti = mru[i];
					imageList.Images.Add(CreateThumbnail(ti));
					var item = new ListViewItem(string.Empty, imageList.Images.Count - 1);
					item.Tag = ti;
					// Falls back to the file name without its extension, or to an empty text when
					// there is no file name.
					item.ToolTipText = ti.LocalizedDescription ?? System.IO.Path.GetFileNameWithoutExtension(ti.FileName ?? string.Empty);
					if (m_image != null && (EqualityComparer != null ? EqualityComparer.Equals(m_image, ti) : m_image.Equals(ti)))
						item.Selected = true;
					listView.Items.Add(item);
				}
				listView.ShowItemToolTips = true;
			}
			finally
			{
				listView.EndUpdate();
			}
		}

		private D.Image CreateThumbnail(TransparentImage ti)
		{
			IBitmap bmp = WinformsFactory.Default.CreateBitmap(ThumbSize, ThumbSize);
			using (IGraphics g = WinformsFactory.Default.CreateGraphics(bmp))
			{
				g.Clear(Color.Transparent);
				try
				{
					// Draws the symbol into 30 x 30 around the centre (16, 16), leaving a 1-pixel
					// margin, in the control's ForeColor.
					TransparentImage.DrawImages(ti, new TransparentImageDrawArgs(g, new SizeF(ThumbSize - 2, ThumbSize - 2), new PointF(ThumbSize / 2f, ThumbSize / 2f), ForeColor.FromGDI()));
				}
				catch (Exception)
				{
					// A symbol that cannot be drawn stays blank in the list.
				}
			}
			return bmp.ToGDI();
		}

		private void Select(ListViewItem item)
		{
			var ti = item != null ? item.Tag as TransparentImage : null;
			if (ti == null)
				return;
			// Stores a Clone rather than the list entry itself, then raises the event.
			m_image = (TransparentImage)ti.Clone();
			RaiseImageSelected();
		}

		private void RaiseImageSelected()
		{
			if (ImageSelected != null)
				ImageSelected(this, EventArgs.Empty);
		}

		private void listView_MouseClick(object sender, MouseEventArgs e)
		{
			var hit = listView.HitTest(e.Location);
			if (hit.Item != null)
				Select(hit.Item);
		}

		private void listView_ItemActivate(object sender, EventArgs e)
		{
			if (listView.SelectedItems.Count > 0)
				Select(listView.SelectedItems[0]);
		}

		private void buttonMore_Click(object sender, EventArgs e)
		{
			TransparentImage result;
			// The full editor requires both a registered dialog creator and the grid's service
			// provider. Otherwise a file dialog opens in the symbol folder, and cancelling it
			// returns without raising an event.
			if (TransparentImageEditor.TransparentImageDlgCreator != null && EditServiceProvider != null)
			{
				result = new TransparentImageEditor().EditValue(null, EditServiceProvider, m_image) as TransparentImage;
			}
			else
			{
				using (var dlg = new OpenFileDialog())
				{
					dlg.Filter = TransparentImageEditor.DefaultImageFormatFilter;
					dlg.InitialDirectory = GarlaRio.CommonPaths.SymbolPath;
					if (dlg.ShowDialog(this) != DialogResult.OK)
						return;
					result = new TransparentImage();
					result.FileName = dlg.FileName;
				}
			}
			// A null result, or the very object the editor was given, raises nothing.
			if (result == null || ReferenceEquals(result, m_image))
				return;
			m_image = result;
			TransparentImageMruList.Instance.Add(result);
			TransparentImageMruList.Instance.Save();
			RaiseImageSelected();
		}
	}
}
