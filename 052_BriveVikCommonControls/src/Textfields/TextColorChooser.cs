using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Drawing.Winforms;
using D = System.Drawing;

namespace BriveVik.Common.Controls.Textfields
{
	/// <summary>
	/// Tool strip button with a colour drop-down for the text colour. <see cref="Color"/> is the
	/// current colour (marked in the list); picking a colour sets <see cref="NewColor"/> and raises
	/// Click. Opening the drop-down alone raises no Click.
	/// </summary>
	public class TextColorChooser : XamlToolStripDropDownButton
	{
		private static readonly D.Color[] s_colors =
		{
			D.Color.Black, D.Color.DimGray, D.Color.Gray, D.Color.White,
			D.Color.DarkRed, D.Color.Red, D.Color.Orange, D.Color.Yellow,
			D.Color.DarkGreen, D.Color.Green, D.Color.Teal, D.Color.Cyan,
			D.Color.Navy, D.Color.Blue, D.Color.Purple, D.Color.Magenta,
		};

		private bool m_raisingClick;

		public TextColorChooser()
		{
			NewColor = BriveVik.Drawing.Color.Black;
			foreach (var c in s_colors)
			{
				var item = new ToolStripMenuItem(c.Name, CreateSwatch(c));
				item.Tag = c;
				item.Click += ColorItem_Click;
				DropDownItems.Add(item);
			}
			DropDownItems.Add(new ToolStripSeparator());
			var more = new ToolStripMenuItem("Weitere Farben...");
			more.Click += MoreItem_Click;
			DropDownItems.Add(more);
			DropDownOpening += TextColorChooser_DropDownOpening;
		}

		/// <summary>
		/// The colour of the current selection; shown checked in the drop-down.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BriveVik.Drawing.Color Color { get; set; }

		/// <summary>
		/// The colour last picked by the user.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BriveVik.Drawing.Color NewColor { get; private set; }

		private static D.Image CreateSwatch(D.Color c)
		{
			var bmp = new D.Bitmap(16, 16);
			using (var g = D.Graphics.FromImage(bmp))
			{
				using (var brush = new D.SolidBrush(c))
					g.FillRectangle(brush, 1, 1, 14, 14);
				g.DrawRectangle(D.Pens.Gray, 1, 1, 13, 13);
			}
			return bmp;
		}

		private void TextColorChooser_DropDownOpening(object sender, EventArgs e)
		{
			var current = Color.ToGDI().ToArgb();
			foreach (ToolStripItem item in DropDownItems)
			{
				var menuItem = item as ToolStripMenuItem;
				if (menuItem != null && menuItem.Tag is D.Color)
					menuItem.Checked = ((D.Color)menuItem.Tag).ToArgb() == current;
			}
		}

		private void Choose(D.Color c)
		{
			NewColor = c.FromGDI();
			Invalidate();
			m_raisingClick = true;
			try
			{
				OnClick(EventArgs.Empty);
			}
			finally
			{
				m_raisingClick = false;
			}
		}

		protected override void OnClick(EventArgs e)
		{
			// Only a picked colour counts as click; opening the drop-down does not.
			if (m_raisingClick)
				base.OnClick(e);
		}

		private void ColorItem_Click(object sender, EventArgs e)
		{
			Choose((D.Color)((ToolStripItem)sender).Tag);
		}

		private void MoreItem_Click(object sender, EventArgs e)
		{
			using (var dlg = new ColorDialog())
			{
				dlg.Color = Color.ToGDI();
				dlg.FullOpen = true;
				if (dlg.ShowDialog(Owner) == DialogResult.OK)
					Choose(dlg.Color);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// A bar below the image shows the colour a click applied last.
			var bounds = ContentRectangle;
			var bar = new D.Rectangle(bounds.Left + 3, bounds.Bottom - 4, Math.Max(1, bounds.Width - 14), 3);
			using (var brush = new D.SolidBrush(NewColor.ToGDI()))
				e.Graphics.FillRectangle(brush, bar);
		}
	}
}
