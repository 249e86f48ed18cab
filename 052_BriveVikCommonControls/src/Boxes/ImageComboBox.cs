using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.Boxes
{
	/// <summary>
	/// Owner drawn combo box that asks its owner for the text, image, font colour and enabled state
	/// of every item through events. <see cref="Separator"/> items are drawn as a line and cannot
	/// be selected; disabled items cannot be selected either.
	/// </summary>
	public class ImageComboBox : ComboBoxPlus
	{
		public delegate void RequestTextDelegate(object sender, object item, ref string text);
		public delegate void RequestImageDelegate(object sender, object item, BriveVik.Drawing.Size preferredSize, out BriveVik.Drawing.IImage image);
		public delegate void RequestColorDelegate(object sender, object item, ref Color color);
		public delegate void RequestItemEnabledDelegate(object sender, object item, out bool enabled);

		/// <summary>
		/// Item drawn as a horizontal line between groups of items.
		/// </summary>
		public class Separator
		{
			public override string ToString()
			{
				return string.Empty;
			}
		}

		protected System.ComponentModel.IContainer components;

		private int m_imageWidth = 16;
		private int m_imageToTextPadding = 3;
		private bool m_showImageTextSeparator;
		private int m_lastValidIndex = -1;

		public ImageComboBox()
		{
			DrawMode = DrawMode.OwnerDrawFixed;
			DropDownStyle = ComboBoxStyle.DropDownList;
			AdditionalVerticalLines = new List<int>();
		}

		public event RequestTextDelegate TextRequested;
		public event RequestImageDelegate ImageRequested;
		public event RequestColorDelegate FontColorRequested;
		public event RequestItemEnabledDelegate ItemEnabledRequested;

		/// <summary>Width of the image column.</summary>
		[DefaultValue(16)]
		public int ImageWidth
		{
			get { return m_imageWidth; }
			set { m_imageWidth = value; Invalidate(); }
		}

		/// <summary>Space between image and text.</summary>
		[DefaultValue(3)]
		public int ImageToTextPadding
		{
			get { return m_imageToTextPadding; }
			set { m_imageToTextPadding = value; Invalidate(); }
		}

		/// <summary>Draws a vertical line between image and text.</summary>
		[DefaultValue(false)]
		public bool ShowImageTextSeparator
		{
			get { return m_showImageTextSeparator; }
			set { m_showImageTextSeparator = value; Invalidate(); }
		}

		/// <summary>Format the item text is drawn with; tab stops split it into columns.</summary>
		public StringFormat StringFormat { get; set; } = new StringFormat(StringFormatFlags.NoWrap);

		/// <summary>X positions (relative to the text start) of extra vertical lines between columns.</summary>
		public List<int> AdditionalVerticalLines { get; set; }

		/// <summary>When true the drop-down width follows the widest item.</summary>
		[DefaultValue(false)]
		public bool AutoAdjustDropDownWidth { get; set; }

		/// <summary>The text shown for the item (TextRequested, else the list's item text).</summary>
		public string GetItemTextEx(object item)
		{
			string text = GetItemText(item);
			if (TextRequested != null)
				TextRequested(this, item, ref text);
			return text;
		}

		private Image GetItemImage(object item, Size size)
		{
			if (ImageRequested == null)
				return null;
			BriveVik.Drawing.IImage img;
			ImageRequested(this, item, size.FromGDI(), out img);
			return img != null ? img.ToGDI() : null;
		}

		public bool IsItemEnabled(object item)
		{
			if (item is Separator)
				return false;
			bool enabled = true;
			if (ItemEnabledRequested != null)
				ItemEnabledRequested(this, item, out enabled);
			return enabled;
		}

		/// <summary>
		/// Widens the drop-down list so the widest item fits.
		/// </summary>
		public void AdjustDropDownWidth()
		{
			int w = Width;
			using (System.Drawing.Graphics g = CreateGraphics())
			{
				foreach (object item in Items)
				{
					if (item is Separator)
						continue;
					int tw = (int)Math.Ceiling(g.MeasureString(GetItemTextEx(item), Font).Width);
					w = Math.Max(w, tw + m_imageWidth + m_imageToTextPadding + 8 + (Items.Count > MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0));
				}
			}
			DropDownWidth = w;
		}

		protected override void OnDropDown(EventArgs e)
		{
			if (AutoAdjustDropDownWidth)
				AdjustDropDownWidth();
			base.OnDropDown(e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			DrawComboItem(e);
			base.OnDrawItem(e);
		}

		/// <summary>
		/// Draws one item: background, image, text, separators.
		/// </summary>
		protected virtual void DrawComboItem(DrawItemEventArgs e)
		{
			if (e.Index < 0 || e.Index >= Items.Count)
			{
				e.DrawBackground();
				return;
			}
			object item = Items[e.Index];
			Rectangle r = e.Bounds;

			if (item is Separator)
			{
				using (Brush b = new SolidBrush(BackColor))
					e.Graphics.FillRectangle(b, r);
				int y = r.Top + r.Height / 2;
				e.Graphics.DrawLine(SystemPens.ControlDark, r.Left + 2, y, r.Right - 2, y);
				return;
			}

			bool enabled = IsItemEnabled(item) && Enabled;
			bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected && enabled;
			Color back = selected ? SystemColors.Highlight : BackColor;
			Color fore = selected ? SystemColors.HighlightText : (enabled ? ForeColor : SystemColors.GrayText);
			if (!selected && enabled && FontColorRequested != null)
				FontColorRequested(this, item, ref fore);

			using (Brush b = new SolidBrush(back))
				e.Graphics.FillRectangle(b, r);

			int x = r.Left + 1;
			if (ImageRequested != null && m_imageWidth > 0)
			{
				Size imgSize = new Size(m_imageWidth, Math.Min(m_imageWidth, Math.Max(1, r.Height - 2)));
				Image img = GetItemImage(item, imgSize);
				if (img != null)
				{
					e.Graphics.DrawImage(img, new Rectangle(x, r.Top + (r.Height - imgSize.Height) / 2, imgSize.Width, imgSize.Height));
				}
				x += m_imageWidth + m_imageToTextPadding;
				if (m_showImageTextSeparator)
				{
					e.Graphics.DrawLine(SystemPens.ControlDark, x - m_imageToTextPadding / 2 - 1, r.Top, x - m_imageToTextPadding / 2 - 1, r.Bottom);
				}
			}

			string text = GetItemTextEx(item);
			RectangleF tr = new RectangleF(x, r.Top, Math.Max(1, r.Right - x), r.Height);
			using (Brush fb = new SolidBrush(fore))
			{
				if (StringFormat != null)
				{
					e.Graphics.DrawString(text, Font, fb, tr, StringFormat);
				}
				else
				{
					using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
					{
						sf.LineAlignment = StringAlignment.Center;
						sf.Trimming = StringTrimming.EllipsisCharacter;
						e.Graphics.DrawString(text, Font, fb, tr, sf);
					}
				}
			}
			if (AdditionalVerticalLines != null)
			{
				foreach (int lx in AdditionalVerticalLines)
					e.Graphics.DrawLine(SystemPens.ControlLight, x + lx, r.Top, x + lx, r.Bottom);
			}
			if ((e.State & DrawItemState.Focus) == DrawItemState.Focus && selected)
				e.DrawFocusRectangle();
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// Separators and disabled items cannot be selected: the previous item stays selected.
			int i = SelectedIndex;
			if (i >= 0 && !IsItemEnabled(Items[i]))
			{
				SelectedIndex = (m_lastValidIndex >= 0 && m_lastValidIndex < Items.Count) ? m_lastValidIndex : -1;
				return;
			}
			m_lastValidIndex = i;
			base.OnSelectedIndexChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
	}
}
