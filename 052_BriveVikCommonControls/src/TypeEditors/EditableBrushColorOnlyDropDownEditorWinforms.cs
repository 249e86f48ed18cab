/*
 * Lets an EditableBrush be edited as a single colour: the brush is reduced to one representative
 * colour, edited through a held colour drop-down editor, and the chosen colour comes back as a new
 * solid brush. The edit style is taken from the same inner editor, so both behave alike.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.Graphics.TypeEditors.Helpers;
using BriveVik.Common.Conversion;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// editor for EditableBrushColorOnlyDropDownEditor
	/// </summary>
	[PreferredDisplaySize(32, 16)]
	[BaseTypeEditor(typeof(BriveVik.Common.TypeEditors.EditableBrushColorOnlyDropDownEditor))]
	public class EditableBrushColorOnlyDropDownEditorWinforms : BriveVik.Common.TypeEditors.EditableBrushColorOnlyDropDownEditor
	{
		/// <summary>
		/// Inner colour editor that does the editing and decides the edit style.
		/// </summary>
		ColorDropDownEditorWinforms winbase = new ColorDropDownEditorWinforms();

		/// <summary>
		/// edits the value
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			EditableBrush editableBrush = value as EditableBrush;

			EditableBrush brush = editableBrush as EditableBrush;
			// A null or non-EditableBrush value starts at Transparent; otherwise the
			// representative colour is shown, so a non-solid brush ends up flattened to one
			// colour.
			BriveVik.Drawing.Color editColor = brush == null ? BriveVik.Drawing.Color.Transparent : CommonBrush.GetRepresentativeColor((BriveVik.Drawing.Brush)brush);
			try
			{
				object res = winbase.EditValue(context, provider, editColor);
				// The inner editor may return a GDI+ colour, which is converted so the cast below
				// works.
				if (res is System.Drawing.Color)
				{
					res = ((System.Drawing.Color)res).FromGDI();
				}
				// A result of any other type makes this cast throw, and the catch returns the
				// original value.
				Color editedColor = (Color)res;
				SolidBrush solidBrush = new BriveVik.Drawing.SolidBrush(editedColor);
				// The result is always a solid brush, whatever kind came in.
				return (EditableBrush)(BriveVik.Drawing.Brush)solidBrush;
			}
			catch
			{
				// On any failure the value is returned unchanged.
				return value;
			}
		}

		/// <summary>
		/// gets edit style
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return winbase.GetEditStyle(context);
		}
	}
}
