/*
 * Lists every LineCap value and draws each one as a black line whose start cap is that value. The
 * line sits in a framed box inset 2 px, and the first value starts selected.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using GDI = System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Summary description for LineCapsCombo.
	/// </summary>
	[ToolboxItem(false)]
	public class LineCapsCombo : Boxes.ComboBoxPlus
	{
		public LineCapsCombo()
		{
			InitializeComponent();

			// Items are boxed LineCap values, which the draw handler casts back.
			var enums = System.Enum.GetValues(typeof(LineCap));
			Items.Clear();

			foreach (var line in enums)
			{
				Items.Add(line);
			}
			SelectedIndex = 0;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new GDI::ComboBox.ObjectCollection Items => base.Items;

		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// LineCapsCombo
			// 
			DrawMode = GDI::DrawMode.OwnerDrawFixed;
			DropDownStyle = GDI::ComboBoxStyle.DropDownList;
			DrawItem += MusterCombo_DrawItem;

			ResumeLayout(false);
		}

		private void MusterCombo_DrawItem(object sender, GDI::DrawItemEventArgs e)
		{
			if (e.Index < 0) return;
			// The background and focus rectangle are drawn so selection and focus stay visible.
			e.DrawBackground();
			LineCap item = (LineCap)Items[e.Index];
			Pen p = new Pen(Color.Black);
			p.StartCap = item;

			Rectangle bounds = e.Bounds;

			var rt = new Rectangle(bounds.Left + 2, bounds.Top + 2, bounds.Width - 4, bounds.Height - 4);
			// This is the box's vertical centre, e.g. Top 2 and Height 16 give 10.
			float pos = rt.Top + rt.Height / 2f;
			e.Graphics.DrawLine(p, rt.Left + 2, pos, rt.Left + rt.Width - 2, pos);
			p.Dispose();
			e.Graphics.DrawRectangle(Pens.Black, rt);
			e.DrawFocusRectangle();
		}
	}
}
