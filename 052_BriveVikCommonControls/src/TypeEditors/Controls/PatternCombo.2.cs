/*
 * Offers five dash styles, Solid first and preselected. Each item is drawn only as a 3 px black
 * line in that style across its middle, without background or focus drawing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using GDI = System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Summary description for PatternCombo.
	/// </summary>
	[ToolboxItem(false)]
	public class PatternCombo : Boxes.ComboBoxPlus
	{
		public PatternCombo()
		{
			InitializeComponent();

			Items.Clear();
			Items.Add(DashStyle.Solid);
			Items.Add(DashStyle.Dash);
			Items.Add(DashStyle.DashDot);
			Items.Add(DashStyle.DashDotDot);
			Items.Add(DashStyle.Dot);

			SelectedIndex = 0;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new GDI::ComboBox.ObjectCollection Items => base.Items;

		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// PatternCombo
			// 
			DrawMode = GDI::DrawMode.OwnerDrawFixed;
			DropDownStyle = GDI::ComboBoxStyle.DropDownList;
			DrawItem += PatternCombo_DrawItem;

			ResumeLayout(false);
		}

		private void PatternCombo_DrawItem(object sender, GDI::DrawItemEventArgs e)
		{
			if (e.Index < 0) return;

			DashStyle item = (DashStyle)Items[e.Index];

			Pen p = new Pen(Color.Black, 3);
			p.DashStyle = item;

			// Integer division sets the row, e.g. Top 0 and Height 13 give 6.
			int pos = e.Bounds.Top + e.Bounds.Height / 2;
			e.Graphics.DrawLine(p, e.Bounds.Left + 2, pos, e.Bounds.Left + e.Bounds.Width - 2, pos);
			p.Dispose();
		}
	}
}
