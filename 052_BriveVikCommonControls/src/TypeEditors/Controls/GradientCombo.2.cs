/*
 * Offers gradient directions as items: eight float angles from 0 to 315 in 45-degree steps, plus
 * four radial flow directions when EnableGradientBrushes was true at construction. Each item is
 * drawn as a white-to-black preview of the brush it stands for. GetGradientBrush turns the
 * selected item into a brush, and SetGradientBrush maps a brush back to an item, rounding linear
 * angles to the nearest 45 degrees.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Brushes;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using GDI = System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Summary description for GradientCombo.
	/// </summary>
	[ToolboxItem(false)]
	public class GradientCombo : Boxes.ComboBoxPlus
	{
		/// <summary>
		/// This is read only in the constructor, so changing it affects only combos created
		/// afterwards.
		/// </summary>
		public static bool EnableGradientBrushes = false;

		public GradientCombo()
		{
			InitializeComponent();
			Items.Clear();
			// This adds 0, 45, …, 315 as boxed floats, which is why SetGradientBrush assigns a
			// float to SelectedItem.
			for (var angle = 0f; angle < 360f; angle += 45f)
			{
				Items.Add(angle);
			}
			if (EnableGradientBrushes)
			{
				Items.Add(RadialGradientBrush.FlowDirections.EllipticalStartAtCenter);
				Items.Add(RadialGradientBrush.FlowDirections.EllipticalStartAtBorder);
				Items.Add(RadialGradientBrush.FlowDirections.RectangularStartAtCenter);
				Items.Add(RadialGradientBrush.FlowDirections.RectangularStartAtBorder);
			}
			SelectedIndex = 0;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new GDI::ComboBox.ObjectCollection Items => base.Items;

		public static bool IsGradientBrush(Brush b)
		{
			return b is LinearGradientBrush || b is RadialGradientBrush || b is PathGradientBrush;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Brush GetGradientBrush(params Color[] farben)
		{
			// The brush is built for a fixed 100×100 rectangle from the first selected item and
			// needs at least two colours.
			return GetGradientBrush(SelectedItem, new Rectangle(0, 0, 100, 100), farben);
		}

		private static Brush GetGradientBrush(object item, Rectangle rtBounds, params Color[] farben)
		{
			// Fewer than two colours, or null, throws; the drawing handler always passes White and
			// Black.
			if (farben == null || farben.Length < 2)
				throw new ArgumentException();

			if (item is float)
			{
				var angle = (float)item;
				LinearGradientBrush b = new LinearGradientBrush(rtBounds, farben[0], farben[1], angle);
				return b;
			}
			else if (item is RadialGradientBrush.FlowDirections)
			{
				var flow = (RadialGradientBrush.FlowDirections)item;
				return new RadialGradientBrush(rtBounds, farben, WrapMode.Clamp, flow);
			}
			// An item that is neither a float nor a flow direction falls back to a horizontal
			// linear gradient.
			return new LinearGradientBrush(rtBounds, farben[0], farben[1], 0f); // Darf nicht geschehen
		}

		public void SetGradientBrush(Brush value)
		{
			if (!IsGradientBrush(value))
				throw new ArgumentException("Muss ein Gradient-Brush sein", nameof(value));

			if (value is LinearGradientBrush)
			{
				var lgb = (LinearGradientBrush)value;
				var angle = CommonBrush.GetLinearGradientBrushAngle(lgb);
				// Der Winkel muss auf 45° gerundet werden
				angle = 45f * (float)Math.Round(angle / 45f);
				// Example: -100° gives -100/45 = -2.22, which rounds to -2, so -90°, and then (-90
				// % 360 + 360) % 360 = 270. Also 350° rounds up to 360 and wraps to 0.
				angle = ((angle % 360f) + 360f) % 360f;
				SelectedItem = angle;
			}
			// A radial brush selects its flow direction. A PathGradientBrush passes the check
			// above but matches neither branch, so the selection stays unchanged.
			if (value is RadialGradientBrush)
			{
				var rgb = (RadialGradientBrush)value;
				SelectedItem = rgb.FlowDirection;
			}
		}
		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// GradientCombo
			// 
			DrawMode = GDI::DrawMode.OwnerDrawFixed;
			DropDownStyle = GDI::ComboBoxStyle.DropDownList;
			ItemHeight = 45;
			Size = new System.Drawing.Size(121, 51);
			DrawItem += GradientCombo_DrawItem;

			ResumeLayout(false);
		}

		private void GradientCombo_DrawItem(object sender, GDI::DrawItemEventArgs e)
		{
			// The index is -1 when there is no item to draw.
			if (e.Index < 0) return;

			WFGraphics g = new WFGraphics(e.Graphics);
			Rectangle bounds = e.Bounds.FromGDI();

			Brush item = GetGradientBrush(Items[e.Index], bounds, Color.White, Color.Black);

			// The swatch is inset 2 px on each side of the item bounds and framed in black.
			Rectangle rt = new Rectangle(bounds.Left + 2, bounds.Top + 2, bounds.Width - 4, bounds.Height - 4);
			g.FillRectangle(item, rt);
			g.DrawRectangle(Pens.Black, rt);
		}
	}
}
