/*
 * Hatch-style picker that lists every HatchStyle value and draws each as a black-on-white hatch
 * swatch in a 45 px item. The re-declared properties expose drop-down height, integral height,
 * draw mode, item height and drop-down style with designer defaults equal to the values
 * InitializeComponent sets. That way the designer treats those values as defaults and does not
 * serialize them.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using GDI = System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Summary description for MusterCombo.
	/// </summary>
	[ToolboxItem(false)]
	public class MusterCombo : Boxes.ComboBoxPlus
	{
		public MusterCombo()
		{
			InitializeComponent();

			var Enums = System.Enum.GetValues(typeof(HatchStyle));
			Items.Clear();

			foreach (var hatch in Enums)
			{
				Items.Add(hatch);
			}
			SelectedIndex = 0;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new GDI::ComboBox.ObjectCollection Items => base.Items;

		/// <summary>
		/// This only forwards to DropDownHeight; its default of 228 matches InitializeComponent.
		/// </summary>
		[DefaultValue(228)]
		[Category("Behavior")]
		public int DrowDownHeight { get => DropDownHeight; set => DropDownHeight = value; }

		[DefaultValue(false)]
		[Category("Behavior")]
		public new bool IntegralHeight { get => base.IntegralHeight; set => base.IntegralHeight = value; }

		/// <summary>
		/// Being hidden from serialization, DrawMode keeps the OwnerDrawFixed value from
		/// InitializeComponent that the draw handler depends on.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(GDI::DrawMode.OwnerDrawFixed)]
		[Category("Behavior")]
		public new GDI::DrawMode DrawMode { get => base.DrawMode; set => base.DrawMode = value; }

		[DefaultValue(45)]
		[Category("Behavior")]
		public new int ItemHeight { get => base.ItemHeight; set => base.ItemHeight = value; }

		[DefaultValue(GDI::ComboBoxStyle.DropDownList)]
		public new GDI::ComboBoxStyle DropDownStyle { get => base.DropDownStyle; set => base.DropDownStyle = value; }

		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// MusterCombo
			// 
			DrawMode = GDI::DrawMode.OwnerDrawFixed;
			DropDownHeight = 228;
			DropDownStyle = GDI::ComboBoxStyle.DropDownList;
			IntegralHeight = false;
			ItemHeight = 45;
			Size = new System.Drawing.Size(121, 51);
			DrawItem += MusterCombo_DrawItem;

			ResumeLayout(false);
		}

		private void MusterCombo_DrawItem(object sender, GDI::DrawItemEventArgs e)
		{
			// The index is -1 when there is no item to draw.
			if (e.Index < 0) return;

			HatchStyle item = (HatchStyle)Items[e.Index];

			HatchBrush b = new HatchBrush(item, Color.Black, Color.White);

			Rectangle bounds = e.Bounds;

			// The swatch is inset 2 px from the item bounds, then filled and framed; the brush is
			// disposed after use.
			var rt = new Rectangle(bounds.Left + 2, bounds.Top + 2, bounds.Width - 4, bounds.Height - 4);
			e.Graphics.FillRectangle(b, rt);
			e.Graphics.DrawRectangle(Pens.Black, rt);
			b.Dispose();
		}
	}
}
