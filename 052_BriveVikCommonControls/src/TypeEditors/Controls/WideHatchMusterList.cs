/*
 * Shows the four wide hatch styles as an owner-drawn list and selects the first one on
 * construction; each row is painted by WideHatchMusterCombo.DrawHatchItem, so the list and the
 * combo draw their samples the same way.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;
using System.Drawing.Drawing2D;
using BriveVik.Drawing;
using BriveVik.Drawing.SpecialBrushes;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Mustercombo with LinePattern Items
	/// </summary>
	public class WideHatchMusterList : DropDownListBase
	{
		/// <summary>
		/// ctor
		/// </summary>
		public WideHatchMusterList()
		{
			InitializeComponent();

			Items.Clear();

			Items.Add(HatchStyle.BackwardDiagonal);
			Items.Add(HatchStyle.ForwardDiagonal);
			Items.Add(HatchStyle.Horizontal);
			Items.Add(HatchStyle.Vertical);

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
			this.DrawItem += new DrawItemEventHandler(this.MusterCombo_DrawItem);

			this.ResumeLayout(false);
		}
		private void MusterCombo_DrawItem(object sender, DrawItemEventArgs e)
		{
			// The index is -1 when there is no item to draw, and reading Items[-1] would throw.
			if (e.Index < 0)
				return;

			WideHatchMusterCombo.DrawHatchItem(sender, e, (HatchStyle)this.Items[e.Index]);
		}
	}
}
