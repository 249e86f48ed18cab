/*
 * Static helpers that paint a combo box image where only a Graphics and bounds are available.
 * DrawCombobox is the entry point. For Standard style it draws the themed or classic background.
 * Otherwise it builds a temporary ComboBoxForBkDrawing, renders it through the control overload of
 * DrawComboBackground and draws the flat border with ComboBoxFlattable.DrawBorder. It then hands a
 * content rectangle, font and colours to a caller-supplied delegate and adds a focus rectangle for
 * the Selected state. GetComboboxHeight caches measured heights in a shared dictionary keyed by
 * font.
 */
using BriveVik.Common.UIElements;
using BriveVik.Theming.Winforms.FlatStyleSupport;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BriveVik.Common.Controls.Boxes
{
	using Graphics = System.Drawing.Graphics;

	public class ComboBoxRendererPlus
	{
		/// <summary>
		/// DrawCombobox calls this to paint the item content inside the area it computes.
		/// </summary>
		public delegate void DrawComboboxContentDelegate(DrawComboContentArgs e);

		public const string VSClassComboBox = "COMBOBOX";

		/// <summary>
		/// Part numbers for the COMBOBOX visual style class; DrawComboBackground and
		/// GetVisualStyleBorderColor pass the literal values 4, 5 and 6 rather than these names.
		/// </summary>
		public const int CP_READONLY = 5;

		public const int CP_BORDER = 4;

		public const int CP_DROPDOWNBUTTON = 1;

		public const int CP_DROPDOWNBUTTONRIGHT = 6;

		/// <summary>
		/// Measured heights keyed by font name, size and style; created on first use and never
		/// cleared, so entries last as long as the process.
		/// </summary>
		private static Dictionary<string, int> _GetComboboxHeights;

		/// <summary>
		/// Returns false only when visual styles are active but the theme lacks one of the two
		/// elements, and then nothing is drawn; the classic path always returns true.
		/// </summary>
		public static bool DrawComboBackground(PaintEventArgs e, ComboBoxState state, ComboBoxStyle dropDownStyle, Rectangle bounds)
		{
			if (VisualStyleRenderer.IsSupported && VisualStyleInformation.IsEnabledByUser)
			{
				// The button takes a strip as wide as a vertical scroll bar at the right edge:
				// bounds 0,0,120x21 with a 17-pixel width put it at X=103.
				Rectangle bounds2 = bounds;
				bounds2.Width = SystemInformation.VerticalScrollBarWidth;
				bounds2.X = bounds.Right - bounds2.Width;
				Rectangle bounds3 = bounds;
				bounds3.Width -= bounds2.Width;
				// DropDown style uses the part that CP_BORDER names and other styles the part
				// CP_READONLY names; both take the ComboBoxState value as the theme state.
				int readonlyState = (dropDownStyle == ComboBoxStyle.DropDown) ? 4 : 5;
				int dropDownButtonPart = 6;
				VisualStyleElement visualStyleElement = VisualStyleElement.CreateElement(VSClassComboBox, dropDownButtonPart, (int)state);
				VisualStyleElement visualStyleElement2 = VisualStyleElement.CreateElement(VSClassComboBox, readonlyState, (int)state);
				if (VisualStyleRenderer.IsElementDefined(visualStyleElement) && VisualStyleRenderer.IsElementDefined(visualStyleElement2))
				{
					// The body is drawn across the full bounds first, then the button part over
					// the right strip, so the button covers the body there.
					VisualStyleRenderer visualStyleRenderer = new VisualStyleRenderer(visualStyleElement2);
					visualStyleRenderer.DrawBackground(e.Graphics, bounds, bounds);
					visualStyleRenderer.SetParameters(visualStyleElement);
					visualStyleRenderer.DrawBackground(e.Graphics, bounds2, bounds2);
				}
				else
				{
					return false;
				}
			}
			else
			{
				// Disabled is checked last, so it overrides Pressed; Hot has no classic equivalent
				// and draws as Normal.
				ButtonState state2 = ButtonState.Normal;
				if (state == ComboBoxState.Pressed)
				{
					state2 = ButtonState.Pushed;
				}
				if (state == ComboBoxState.Disabled)
				{
					state2 = ButtonState.Inactive;
				}
				Rectangle rectangle = bounds;
				rectangle.Width = SystemInformation.VerticalScrollBarWidth;
				rectangle.X = bounds.Right - rectangle.Width;
				e.Graphics.FillRectangle(SystemBrushes.Control, bounds);
				ControlPaint.DrawComboButton(e.Graphics, rectangle, state2);
				ControlPaint.DrawBorder(e.Graphics, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
			}
			return true;
		}

		/// <summary>
		/// Fills the control's area with the parent's back colour first, so any part not painted
		/// afterwards shows that colour.
		/// </summary>
		public static Rectangle DrawComboBackground(ComboBox cb, bool hovered, System.Drawing.ContentAlignment align, PaintEventArgs e)
		{
			if (cb.Parent != null)
			{
				using (SolidBrush brush = new SolidBrush(cb.Parent.BackColor))
				{
					e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, cb.Size));
				}
			}
			if (cb.FlatStyle == FlatStyle.Standard)
			{
				// Later checks override earlier ones: disabled beats hovered, which beats dropped
				// down.
				ComboBoxState state = ComboBoxState.Normal;
				if (cb.DroppedDown)
				{
					state = ComboBoxState.Pressed;
				}
				if (hovered)
				{
					state = ComboBoxState.Hot;
				}
				if (!cb.Enabled)
				{
					state = ComboBoxState.Disabled;
				}
				Rectangle rectangle = new Rectangle(Point.Empty, cb.Size);
				DrawComboBackground(e, state, cb.DropDownStyle, rectangle);
				return rectangle;
			}
			// Other styles recreate the combo as a ComboBoxForBkDrawing, render it off-screen with
			// DrawToBitmap and copy it to e.Graphics, aligned by align; the returned rectangle is
			// where the image landed.
			Rectangle rectangle2 = new Rectangle(Point.Empty, cb.Size);
			Size size = cb.Size;
			using (ComboBoxForBkDrawing comboBoxForBkDrawing = new ComboBoxForBkDrawing(cb))
			{
				size = comboBoxForBkDrawing.Size;
				BriveVik.Drawing.Rectangle rectangle3 = new BriveVik.Drawing.Rectangle(BriveVik.Drawing.Point.Empty, BriveVik.Drawing.Winforms.Extensions.FromGDI(size));
				rectangle3 = System.RectangleOps.Align(rectangle3, BriveVik.Drawing.Winforms.Extensions.FromGDI(rectangle2), align);
				rectangle2 = BriveVik.Drawing.Winforms.Extensions.ToGDI(rectangle3);
				using (Bitmap bitmap = new Bitmap(rectangle3.Width, rectangle3.Height, PixelFormat.Format24bppRgb))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						// Clearing to the drawing control's back colour means pixels that
						// DrawToBitmap leaves untouched show that colour rather than the new
						// bitmap's black.
						graphics.Clear(comboBoxForBkDrawing.BackColor);
					}
					comboBoxForBkDrawing.DrawToBitmap(bitmap, new Rectangle(0, 0, rectangle3.Width, rectangle3.Height));
					e.Graphics.DrawImage(bitmap, BriveVik.Drawing.Winforms.Extensions.ToGDI(rectangle3.Location));
				}
			}
			return rectangle2;
		}

		/// <summary>
		/// Selected and every other state map to Normal; DrawCombobox shows selection separately
		/// with a focus rectangle.
		/// </summary>
		private static ComboBoxState ToComboBoxState(UIElementItemStates state)
		{
			switch (state)
			{
			case UIElementItemStates.Disabled:
				return ComboBoxState.Disabled;
			case UIElementItemStates.Hot:
				return ComboBoxState.Hot;
			case UIElementItemStates.Pressed:
				return ComboBoxState.Pressed;
			default:
				return ComboBoxState.Normal;
			}
		}

		public static void DrawCombobox(Graphics g, Rectangle bounds, ComboBoxStyle style, UIElementItemStates state, DrawComboboxContentDelegate drawContentHandler, FlatStyle flatStyle, IFlatAppearance flatAppearance)
		{
			// Font and colours start as system values; the non-Standard path replaces them with
			// the temporary control's, so the content delegate matches what was drawn.
			Font defaultFont = SystemFonts.DefaultFont;
			Color color = SystemColors.WindowText;
			Color color2 = SystemColors.Control;
			if (flatStyle == FlatStyle.Standard)
			{
				PaintEventArgs e = new PaintEventArgs(g, bounds);
				DrawComboBackground(e, ToComboBoxState(state), style, bounds);
				ComboBoxFlattable.DrawBorder(g, bounds, flatStyle, flatAppearance);
			}
			else
			{
				using (ComboBoxForBkDrawing comboBoxForBkDrawing = new ComboBoxForBkDrawing(bounds, style, state == UIElementItemStates.Pressed, state == UIElementItemStates.Selected, flatStyle))
				{
					// The control is placed at the origin because the transform below moves the
					// drawing to bounds.
					comboBoxForBkDrawing.Location = new Point(0, 0);
					if (flatAppearance != null)
					{
						comboBoxForBkDrawing.FlatAppearance.BorderColor = flatAppearance.BorderColor;
						comboBoxForBkDrawing.FlatAppearance.BorderSize = flatAppearance.BorderSize;
					}
					// The transform is restored in finally, so the translation does not carry over
					// into the caller's later drawing even if painting throws.
					BriveVik.Drawing.IGraphicsStateEx graphicsStateEx = BriveVik.Drawing.Winforms.GraphicsStateHelper.SaveTransform(g);
					try
					{
						// With this translation the image and border are drawn at (0,0) and end up
						// at the top-left corner of bounds.
						g.TranslateTransform(bounds.Left, bounds.Top, MatrixOrder.Append);
						PaintEventArgs e2 = new PaintEventArgs(g, bounds);
						DrawComboBackground(comboBoxForBkDrawing, state == UIElementItemStates.Hot, System.Drawing.ContentAlignment.MiddleCenter, e2);
						ComboBoxFlattable.DrawBorder(g, new Rectangle(Point.Empty, bounds.Size), flatStyle, flatAppearance);
					}
					finally
					{
						BriveVik.Drawing.Winforms.GraphicsStateHelper.RestoreTransform(g, graphicsStateEx);
					}
					defaultFont = comboBoxForBkDrawing.Font;
					color = comboBoxForBkDrawing.ForeColor;
					color2 = comboBoxForBkDrawing.BackColor;
				}
			}
			if (defaultFont == null)
			{
				throw new InvalidOperationException();
			}
			// The button strip is treated as square, as wide as the box is high, and left out of
			// the content area: 120x24 bounds give content at (X+4, Y+3) sized 96x18.
			int width = bounds.Height;
			if (drawContentHandler != null)
			{
				Rectangle bounds2 = bounds;
				bounds2.X += 4;
				bounds2.Y += 3;
				bounds2.Width -= width;
				bounds2.Height -= 6;
				// The brush is disposed once the delegate returns, so handlers must not keep it.
				SolidBrush solidBrush = new SolidBrush(color);
				DrawComboContentArgs e3 = new DrawComboContentArgs(g, defaultFont, solidBrush, bounds2, color2, state);
				drawContentHandler(e3);
				solidBrush.Dispose();
			}
			// Inset 3 left and 2 top, shortened by 4 and by the button width: 120x24 bounds give a
			// 96x20 focus rectangle.
			if (state == UIElementItemStates.Selected)
			{
				Rectangle rectangle = bounds;
				rectangle.X += 3;
				rectangle.Y += 2;
				rectangle.Height -= 4;
				rectangle.Width -= width;
				ControlPaint.DrawFocusRectangle(g, rectangle);
			}
		}

		/// <summary>
		/// Measures with a hidden DropDownList combo given the font and a requested height of 100,
		/// reading back the height the control settles on; each name, size and style is measured
		/// once.
		/// </summary>
		public static int GetComboboxHeight(Font f)
		{
			if (_GetComboboxHeights == null)
			{
				_GetComboboxHeights = new Dictionary<string, int>(30);
			}
			// A regular 9-point font named Sans gives the key "Sans_9_Regular".
			string key = $"{f.Name}_{f.Size}_{f.Style}";
			int value = 0;
			if (_GetComboboxHeights.TryGetValue(key, out value))
			{
				return value;
			}
			using (ComboBox comboBox = new ComboBox())
			{
				comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				comboBox.Font = f;
				comboBox.Height = 100;
				value = comboBox.Height;
				_GetComboboxHeights[key] = value;
				return value;
			}
		}

		/// <summary>
		/// Returns defaultResult when visual styles are off or the element is missing; otherwise
		/// the theme's border colour for part 4, in state 1 when enabled or 4 when disabled.
		/// </summary>
		public static Color GetVisualStyleBorderColor(Color defaultResult, bool enabled = true)
		{
			Color result = defaultResult;
			if (VisualStyleRenderer.IsSupported && VisualStyleInformation.IsEnabledByUser)
			{
				VisualStyleElement visualStyleElement = VisualStyleElement.CreateElement(VSClassComboBox, 4, enabled ? 1 : 4);
				if (VisualStyleRenderer.IsElementDefined(visualStyleElement))
				{
					VisualStyleRenderer visualStyleRenderer = new VisualStyleRenderer(visualStyleElement);
					result = visualStyleRenderer.GetColor(ColorProperty.BorderColor);
				}
			}
			return result;
		}
	}
}
