/*
 * Edits a copy of a pen through the designer's controls. The Stift setter clones the incoming pen
 * and loads its dash style, width and alpha into the combo, up-down and scroll bar. Each control's
 * handler then writes its value back into that copy, the color dialog replaces the color, and
 * panel1 paints the current color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors.Helper;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Theming.Winforms;
using Color = BriveVik.Drawing.Color;
using Pen = BriveVik.Drawing.Pen;

namespace BriveVik.Common.Controls.TypeEditors.Forms
{
	public partial class PenEditForm : Form
	{


		public PenEditForm()
		{
			InitializeComponent();
		}

		private Pen pen = new Pen(Color.Red);
		public Pen Stift
		{
			get { return pen; }
			set
			{
				// The copy is stored before the controls are set, so the change handlers those
				// assignments raise write into the new copy, not the caller's pen.
				pen = (Pen)value.Clone();
				patternCombo1.SelectedItem = pen.DashStyle;
				numericUpDown1.Value = (decimal)pen.Width;
				// Widths 0.1 to below 1 give 1 place; 0.01 gives 2 places; widths of 1 and up
				// give 0.
				numericUpDown1.DecimalPlaces = Math.Max(0, (int)Math.Ceiling(-Math.Log10((double)numericUpDown1.Value)));
				scrollTransparenz1.Value = pen.Color.A;
			}
		}

		private void panel1_Paint(object sender, PaintEventArgs e)
		{
			if (pen != null)
			{
				e.Graphics.Clear(pen.Color.ToGDI());
			}
		}

		private void patternCombo1_SelectedIndexChanged(object sender, EventArgs e)
		{
			pen.DashStyle = (DashStyle)patternCombo1.SelectedItem;
		}

		private void numericUpDown1_ValueChanged(object sender, EventArgs e)
		{
			pen.Width = (float)numericUpDown1.Value;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			ColorDialogRecentColorManager.InitDialog(colorDialog1);
			colorDialog1.Color = pen.Color.ToGDI();
			if (colorDialog1.ShowDialog(this) == DialogResult.Cancel)
				return;
			pen.Color = colorDialog1.Color.FromGDI();
			ColorDialogRecentColorManager.SaveDialog(colorDialog1);
			panel1.Refresh();
		}

		private void scrollTransparenz1_Scroll(object sender, ScrollEventArgs e)
		{
			// Only alpha changes. The scroll bar's maximum of 255 + 16 - 1, with a LargeChange of
			// 16, lets its value reach 255.
			pen.Color = Color.FromArgb(scrollTransparenz1.Value, pen.Color);
		}
	}
}
