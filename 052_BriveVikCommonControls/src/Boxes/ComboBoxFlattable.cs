/*
 * Extends the standard combo box so that, when FlatStyle is Flat, a border from FlatAppearance is
 * painted over the native drawing. WndProc lets the base control handle each message first. For
 * two message codes it then fills the text area and/or draws the border through FillInnerTextbox
 * and DrawBorder, both sized by GetVisualizedRectangle. FlatAppearance is created on first read
 * and repaints this control when its settings change. Subclasses can turn the border off through
 * PaintFlatBorder, change the focus test through ShowFocused, or resize the painted area.
 */
using BriveVik.Theming.Winforms.FlatStyleSupport;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
	using Graphics = System.Drawing.Graphics;

	public class ComboBoxFlattable : ComboBox, IFlatAppearanceSupport
	{
		/// <summary>
		/// Null until the FlatAppearance getter first runs, which creates it.
		/// </summary>
		private FlatComboBoxAppearance m_flatAppearance;

		protected override void WndProc(ref Message m)
		{
			// Base handling runs first so the border lands on top of what the native control
			// painted; in the other order the native painting would cover it.
			base.WndProc(ref m);
			// After message 15 the border is drawn straight onto the window through its handle.
			if (m.Msg == 15)
			{
				if (PaintFlatBorder())
				{
					using (Graphics g = Graphics.FromHwnd(m.HWnd))
					{
						DrawBorder(g, VisualizedRectangle, FlatStyle, FlatAppearance);
					}
				}
			}
			else if (m.Msg == 792)
			{
				// For message 792 the target device context arrives in WParam; the text area is
				// filled before the border so the border stays on top.
				using (Graphics g2 = Graphics.FromHdcInternal(m.WParam))
				{
					FillInnerTextbox(g2);
					if (PaintFlatBorder())
					{
						DrawBorder(g2, VisualizedRectangle, FlatStyle, FlatAppearance);
					}
				}
			}
		}

		/// <summary>
		/// Normal draw mode takes its height from PreferredHeight; owner-draw modes use the control
		/// height minus 1, so a 25-pixel owner-drawn box gives a 24-pixel rectangle.
		/// </summary>
		protected virtual Rectangle GetVisualizedRectangle()
		{
			Rectangle displayRectangle = DisplayRectangle;
			if (DrawMode == DrawMode.Normal)
			{
				displayRectangle.Height = PreferredHeight;
			}
			else
			{
				displayRectangle.Height = Height - 1;
			}
			return displayRectangle;
		}

		/// <summary>
		/// Recomputed on every read, so it follows size and DrawMode changes.
		/// </summary>
		private Rectangle VisualizedRectangle => GetVisualizedRectangle();

		protected virtual bool PaintFlatBorder()
		{
			return true;
		}

		/// <summary>
		/// Static so ComboBoxRendererPlus can draw the same border without a live
		/// ComboBoxFlattable; it does nothing unless the style is Flat and both the appearance and
		/// the graphics are non-null.
		/// </summary>
		public static void DrawBorder(Graphics g, Rectangle borderRect, FlatStyle fs, IFlatAppearance flatAppearance)
		{
			if (fs != FlatStyle.Flat || flatAppearance == null || g == null)
			{
				return;
			}
			ButtonBorderStyle buttonBorderStyle = ButtonBorderStyle.Solid;
			// A BorderSize above 1 gives a solid border of that width; 0 or 1 gives a single solid line.
			if (flatAppearance.BorderSize > 1)
			{
				ControlPaint.DrawBorder(g, borderRect,
					flatAppearance.BorderColor, flatAppearance.BorderSize, buttonBorderStyle,
					flatAppearance.BorderColor, flatAppearance.BorderSize, buttonBorderStyle,
					flatAppearance.BorderColor, flatAppearance.BorderSize, buttonBorderStyle,
					flatAppearance.BorderColor, flatAppearance.BorderSize, buttonBorderStyle);
				return;
			}
			ControlPaint.DrawBorder(g, borderRect, flatAppearance.BorderColor, buttonBorderStyle);
		}

		protected virtual bool ShowFocused()
		{
			return Focused;
		}

		/// <summary>
		/// Fills the editable area, leaving out the arrow strip on the right and a 2-pixel margin;
		/// a 120x21 rectangle with a 17-pixel arrow becomes 103x21, then 99x17 shifted by 2.
		/// Disabled is checked after focus, so a disabled control gets ControlDark even when
		/// ShowFocused returns true.
		/// </summary>
		public void FillInnerTextbox(Graphics g)
		{
			if (FlatStyle != FlatStyle.Flat || g == null)
			{
				return;
			}
			Rectangle visualizedRectangle = VisualizedRectangle;
			int horizontalScrollBarArrowWidth = SystemInformation.HorizontalScrollBarArrowWidth;
			visualizedRectangle.Width -= horizontalScrollBarArrowWidth;
			visualizedRectangle.Inflate(-2, -2);
			Color color = BackColor;
			if (ShowFocused())
			{
				color = SystemColors.Highlight;
			}
			if (!base.Enabled)
			{
				color = SystemColors.ControlDark;
			}
			using (SolidBrush brush = new SolidBrush(color))
			{
				g.FillRectangle(brush, visualizedRectangle);
			}
		}

		/// <summary>
		/// Serialized by content so designer-set border colour and size are written out; the getter
		/// never returns null.
		/// </summary>
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FlatComboBoxAppearance FlatAppearance
		{
			get
			{
				if (m_flatAppearance == null)
				{
					m_flatAppearance = new FlatComboBoxAppearance(this);
				}
				return m_flatAppearance;
			}
		}

		/// <summary>
		/// These explicit members expose the same lazily created appearance and forward FlatStyle
		/// to the inherited property.
		/// </summary>
		IFlatAppearance IFlatAppearanceSupport.FlatAppearance => FlatAppearance;

		FlatStyle IFlatAppearanceSupport.FlatStyle
		{
			get
			{
				return FlatStyle;
			}
			set
			{
				FlatStyle = value;
			}
		}
	}
}
