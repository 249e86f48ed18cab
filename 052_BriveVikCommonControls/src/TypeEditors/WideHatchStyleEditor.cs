using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// Editor for <see cref="HatchStyle"/>: the value is shown as a hatched sample, and a drop-down
	/// lists every hatch style as a wide hatched bar with its name.
	/// </summary>
	public class WideHatchStyleEditor : LTTypeEditor
	{
		/// <summary>
		/// Kept in a field so the selection handler can close the drop-down that EditValue opened.
		/// </summary>
		private IWindowsFormsEditorService edSvc;

		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.DropDown;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			if (!(e.Value is HatchStyle))
				return;
			using (var br = new HatchBrush((HatchStyle)e.Value, Color.Black, Color.White))
			{
				e.Graphics.FillRectangle(br, e.Bounds);
			}
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
			{
				return value;
			}

			ListBox list = new ListBox();
			list.DrawMode = DrawMode.OwnerDrawFixed;
			list.ItemHeight = 20;
			list.Width = 220;
			list.BorderStyle = BorderStyle.None;
			foreach (HatchStyle hs in Enum.GetValues(typeof(HatchStyle)))
			{
				if (!list.Items.Contains(hs))
					list.Items.Add(hs);
			}
			list.Height = Math.Min(list.Items.Count, 15) * list.ItemHeight;
			if (value is HatchStyle)
			{
				list.SelectedItem = value;
			}
			list.DrawItem += List_DrawItem;
			list.SelectedIndexChanged += List_SelectedIndexChanged;
			// Blocks until the drop-down closes.
			edSvc.DropDownControl(list);

			return list.SelectedItem ?? value;
		}

		/// <summary>
		/// Each entry is a hatched bar of 80 pixels followed by the name of the style.
		/// </summary>
		private static void List_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0)
				return;
			ListBox list = (ListBox)sender;
			HatchStyle hs = (HatchStyle)list.Items[e.Index];
			System.Drawing.Rectangle bar = new System.Drawing.Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 80, e.Bounds.Height - 4);
			using (var br = new System.Drawing.Drawing2D.HatchBrush((System.Drawing.Drawing2D.HatchStyle)(int)hs, System.Drawing.Color.Black, System.Drawing.Color.White))
			{
				e.Graphics.FillRectangle(br, bar);
			}
			e.Graphics.DrawRectangle(System.Drawing.Pens.Gray, bar);
			TextRenderer.DrawText(e.Graphics, hs.ToString(), e.Font, new System.Drawing.Point(bar.Right + 4, e.Bounds.Y + 2), e.ForeColor);
			e.DrawFocusRectangle();
		}

		private void List_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (edSvc == null)
				return;

			// Picking an entry closes the drop-down at once.
			edSvc.CloseDropDown();
		}
	}
}
