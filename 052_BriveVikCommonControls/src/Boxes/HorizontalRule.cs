/*
 * Draws an optional caption at the left of its padded area, followed by an etched horizontal line
 * across the remaining width. The line sits at the vertical middle of the padded area, and
 * TextLeftSpace shifts both caption and line start to the right. Changes to the caption or spacing
 * repaint the control, and it never takes keyboard focus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
	/// <summary>
	/// Horizontal separator line with an optional caption at its left end, used to group the
	/// controls of a page.
	/// </summary>
	public class HorizontalRule : Control
	{
		public HorizontalRule()
		{
			// ResizeRedraw makes the line follow the new right edge when the control is resized;
			// double buffering avoids flicker.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			// Not selectable and not a tab stop, so focus moves past the rule.
			SetStyle(ControlStyles.Selectable, false);
			TabStop = false;
		}

		protected override Size DefaultSize
		{
			get { return new Size(200, 16); }
		}

		/// <summary>
		/// Text shown at the left end of the line; the line starts behind it.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		public string Caption
		{
			// Caption is the Text property, so OnTextChanged handles the repaint.
			get { return Text; }
			set { Text = value; }
		}

		/// <summary>
		/// Space in pixels left of the caption.
		/// </summary>
		[DefaultValue(0)]
		public int TextLeftSpace
		{
			get { return m_textLeftSpace; }
			set { m_textLeftSpace = value; Invalidate(); }
		}
		private int m_textLeftSpace;

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			// At least 4 pixels of font height; e.g. font height 13 and padding 2 top and bottom
			// gives 17.
			int h = Math.Max(Font.Height, 4) + Padding.Vertical;
			// Room for the caption plus 20 pixels of line, or 20 pixels with no caption; a wider
			// proposed width is kept.
			int w = string.IsNullOrEmpty(Text) ? 20 : TextRenderer.MeasureText(Text, Font).Width + 20;
			return new Size(Math.Max(w, proposedSize.Width), h);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Content area inside the padding; y is its vertical middle.
			Rectangle r = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
			int x = r.Left;
			int y = r.Top + r.Height / 2;
			if (!string.IsNullOrEmpty(Text))
			{
				Size ts = TextRenderer.MeasureText(e.Graphics, Text, Font, r.Size, TextFormatFlags.NoPadding | TextFormatFlags.SingleLine);
				TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(r.Left + m_textLeftSpace, r.Top, ts.Width, r.Height),
					Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
				// The line begins 4 pixels after the caption: left 0, TextLeftSpace 5 and caption
				// width 60 give x = 69.
				x += m_textLeftSpace + ts.Width + 4;
			}
			// A caption that fills the whole width leaves no line.
			if (x < r.Right)
			{
				using (Pen dark = new Pen(SystemColors.ControlDark))
				using (Pen light = new Pen(SystemColors.ControlLightLight))
				{
					// A dark line with a light one just below it gives the etched look.
					e.Graphics.DrawLine(dark, x, y, r.Right - 1, y);
					e.Graphics.DrawLine(light, x, y + 1, r.Right - 1, y + 1);
				}
			}
		}
	}
}
