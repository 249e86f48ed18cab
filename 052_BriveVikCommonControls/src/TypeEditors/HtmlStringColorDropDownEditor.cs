using BriveVik.Common.Logging;
using BriveVik.Common.Conversion;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.Graphics.TypeEditors.Helpers;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;


namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// HtmlStringColorDropDownEditor
	/// </summary>
	[PreferredDisplaySize(32, 16)]
	public class HtmlStringColorDropDownEditor : ColorDropDownEditorWinforms
	{
		/// <summary>
		/// paints the color given as html string
		/// </summary>
		/// <param name="e"></param>
		public override void PaintValue(PaintValueEventArgs e)
		{
			BriveVik.Drawing.Color color = BriveVik.Drawing.Color.Empty;
			if (e.Value is string)
			{
				string text = e.Value.ToString();
				// A missing "#" is added, so "FF0000" and "#FF0000" give the same colour.
				if (!text.StartsWith("#"))
				{
					text = string.Format("#{0}", text);
				}
				try
				{
					color = BriveVik.Drawing.ColorTranslator.FromHtml(text);
				}
				catch
				{
					// Text that cannot be read as a colour is painted as Empty and does not throw.
					color = BriveVik.Drawing.Color.Empty;
				}
			}
			PaintValueEventArgs newEventArgs = new PaintValueEventArgs(e.Context, color, e.Graphics, e.Bounds);
			base.PaintValue(newEventArgs);
		}

		/// <summary>
		/// edits the color given as html string
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			BriveVik.Drawing.Color color = BriveVik.Drawing.Color.Empty;
			if (value is string)
			{
				// As in PaintValue a missing "#" is added, so "808080" is read as "#808080"; text that
				// cannot be read so, such as a colour name, is read as given.
				string text = value.ToString();
				try
				{
					color = BriveVik.Drawing.ColorTranslator.FromHtml(text.StartsWith("#") ? text : string.Format("#{0}", text));
				}
				catch
				{
					color = BriveVik.Drawing.ColorTranslator.FromHtml(text);
				}
			}
			color = (BriveVik.Drawing.Color)base.EditValue(context, provider, color);
			// The result is always a string in HTML form, whatever format came in.
			return BriveVik.Drawing.ColorTranslator.ToHtml(color);
		}
	}
}
