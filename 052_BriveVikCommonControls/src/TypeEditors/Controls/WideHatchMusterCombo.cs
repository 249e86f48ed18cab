using System;
using System.ComponentModel;

using System.Windows.Forms;
using System.Drawing.Drawing2D;
using BriveVik.Common.Graphics;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.SpecialBrushes;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Mustercombo with LinePattern Items
	/// </summary>
	[ToolboxItem(false)]
	public class WideHatchMusterCombo : ComboBoxPlus
	{
		/// <summary>
		/// ctor
		/// </summary>
		public WideHatchMusterCombo()
		{
			// Owner drawing must be set up before items exist. Every item must be a HatchStyle,
			// because drawing casts it.
			InitializeComponent();

			Items.Clear();

			Items.Add(HatchStyle.BackwardDiagonal);
			Items.Add(HatchStyle.ForwardDiagonal);
			Items.Add(HatchStyle.Horizontal);
			Items.Add(HatchStyle.Vertical);

			// This selects BackwardDiagonal, the first style.
			SelectedIndex = 0;
		}

		/// <summary>
		/// Item collection
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ObjectCollection Items => base.Items;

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
			// An index of -1 arrives when there is no item to draw, and nothing is painted then.
			if (e.Index < 0)
				return;

			HatchStyle hs = (HatchStyle)this.Items[e.Index];
			DrawHatchItem(sender, e, hs);
		}
		/// <summary>
		/// Draws a line sample pattern from a hatch brush into the mustercombo
		/// </summary>
		/// <param name="sender">
		/// Mustercombo object
		/// </param>
		/// <param name="e">
		/// Event args
		/// </param>
		/// <param name="hs">
		/// Hatch style of brush to draw
		/// </param>
		public static void DrawHatchItem(object sender, DrawItemEventArgs e, HatchStyle hs)
		{
			System.Drawing.Rectangle r = e.Bounds;
			// The sample is inset 2 px on each side. Example: bounds (0,0,100,20) give a 96x16
			// sample at (2,2).
			BriveVik.Drawing.Rectangle rect = new BriveVik.Drawing.Rectangle(r.Left + 2, r.Top + 2, r.Width - 4, r.Height - 4);

			// The hatch width is half the item height with integer division. Example: a 20 px item
			// gives 10, a 15 px item gives 7.
			WideHatchBrush whb = new WideHatchBrush(Color.DarkGray, Color.White, r.Height / 2, hs);
			var wfGraphics = e.Graphics.ToLTGraphics();
			wfGraphics.FillRectangleInt(whb, rect.X, rect.Y, rect.Width, rect.Height);
			wfGraphics.DrawRectangleInt(Pens.Black, rect.X, rect.Y, rect.Width, rect.Height);
		}
	}
}
