#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Graphics.Brushes;
using BriveVik.Common.Controls.Boxes;

#endregion

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	[ToolboxItem(false)]
	public class WideHatchMusterCombo : ComboBoxPlus
	{
		public WideHatchMusterCombo()
		{
			this.InitializeComponent();
			this.Items.Clear();
			this.Items.Add(HatchStyle.BackwardDiagonal);
			this.Items.Add(HatchStyle.ForwardDiagonal);
			this.Items.Add(HatchStyle.Horizontal);
			this.Items.Add(HatchStyle.Vertical);
			this.SelectedIndex = 0;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ObjectCollection Items
		{
			get{return base.Items;}
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.MusterCombo_DrawItem);
			this.ResumeLayout(false);
		}
		

		private void MusterCombo_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			if (e.Index < 0) return;
			HatchStyle hs = (HatchStyle)this.Items[e.Index];
			DrawHatchItem(sender, e, hs);
		}

		public static void DrawHatchItem(object sender, DrawItemEventArgs e, HatchStyle hs)
		{
			System.Drawing.Rectangle brect = e.Bounds;
			Rectangle rect = new Rectangle(brect.Left + 2, brect.Top + 2, 
				brect.Width - 4, brect.Height - 4);
			WideHatchBrush b2 = new WideHatchBrush(Color.DarkGray, Color.White, brect.Height/2, hs);
			WFGraphics g = new WFGraphics(e.Graphics);
			g.FillRectangle(b2, rect);
			g.DrawRectangle(Pens.Black, rect);
		}
	}
}
