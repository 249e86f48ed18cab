using BriveVik.Common.Controls.TypeEditors.Forms;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// Basierend auf der .NET-FontEditorForm zusätzlich mit Farbe
	/// </summary>
	public class ColorizedFontEditor : LTTypeEditor
	{
		/// <summary>
		/// gets the edit style
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// edits a value
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
			{
				return null;
			}

			ColorizedFont colorizedFont = value as ColorizedFont;

			FontEditForm form = new FontEditForm();
			form.ShowColor = true;
			if (colorizedFont != null)
			{
				if (colorizedFont.Font != null)
				{
					form.FontSize = colorizedFont.Font.Size;
					form.Font = colorizedFont.Font;
				}
				form.Color = colorizedFont.Color;
			}

			IWin32Window parent = edSvc as IWin32Window;

			if (form.ShowDialog(parent) == DialogResult.OK)
			{
				//...get the font and store it in a ColorizedFont object.
				System.Drawing.Font formFont = form.Font;

				// The dialog's FontSize is applied on top of the chosen family, style and unit,
				// because the size field is edited separately from the font itself.
				formFont = new System.Drawing.Font(formFont.FontFamily, form.FontSize, formFont.Style, formFont.Unit);

				// A new ColorizedFont is built rather than changing the incoming one, so the old
				// value stays as it was until the grid assigns the result.
				colorizedFont = new ColorizedFont();
				colorizedFont.Font = formFont;
				colorizedFont.Color = form.Color;

				value = colorizedFont;
			}
			form.Dispose();
			// Cancel returns the unchanged input, so the property keeps its value.
			return value;
		}

		/// <summary>
		/// true for getpaintvaluesupported
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// paints a value
		/// </summary>
		/// <param name="e"></param>
		public override void PaintValue(PaintValueEventArgs e)
		{
			// Only the colour is previewed; font family and size are shown as text by
			// ColorizedFontTypeConverter.
			var colorEditor = new BriveVik.Common.TypeEditors.ColorEditor();
			ColorizedFont colorizedFont = (e.Value as ColorizedFont);
			// A null value or one of another type draws nothing.
			if (colorizedFont == null)
				return;
			colorEditor.PaintValue(colorizedFont.Color, e.Graphics, e.Bounds);
		}
	}

	/// <summary>
	/// display name for a ColorizedFont
	/// </summary>
	public class ColorizedFontTypeConverter : StringConverter
	{
		/// <summary>
		/// can convert from
		/// </summary>
		/// <param name="context"></param>
		/// <param name="sourceType"></param>
		/// <returns></returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Text cannot be converted back, so the grid shows the font text as read-only.
			return false;
		}

		/// <summary>
		/// convert from
		/// </summary>
		/// <param name="context"></param>
		/// <param name="culture"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return null;
		}

		/// <summary>
		/// convert to
		/// </summary>
		/// <param name="context"></param>
		/// <param name="culture"></param>
		/// <param name="value"></param>
		/// <param name="destinationType"></param>
		/// <returns></returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if ((value is ColorizedFont) && (destinationType == typeof(string)))
			{
				ColorizedFont colorizedFont = (ColorizedFont)value;
				System.Drawing.Font font = colorizedFont.Font;
				// A new ColorizedFont has no font yet; it shows as an empty text.
				if (font == null)
					return string.Empty;
				// The text is the family name followed by the size in parentheses, e.g.
				// "Arial(9.75)"; the size is formatted with the current culture.
				return font.FontFamily.GetName(0) + "(" + font.Size.ToString() + ")";
			}
			else

				return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
