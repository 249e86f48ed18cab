/*
 * Adapts the Winforms brush editor to EditableBrush values: the value is handed on as a
 * BriveVik.Drawing.Brush, the result is converted back to EditableBrush, and the edit style is
 * delegated too.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing.Design;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Common.Conversion;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.Controls.TypeEditors.Forms;
using BriveVik.Common.Graphics.TypeEditors.Helpers;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// EditableBrushEditorWinforms
	/// </summary>
	[PreferredDisplaySize(32, 16)]
	[BaseTypeEditor(typeof(BriveVik.Common.TypeEditors.EditableBrushEditor))]
	public class EditableBrushEditorWinforms : BriveVik.Common.TypeEditors.EditableBrushEditor
	{
		/// <summary>
		/// Inner editor that does the editing and decides the edit style.
		/// </summary>
		BrushEditorWinforms winbase = new BrushEditorWinforms();

		/// <summary>
		/// edit a value
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			EditableBrush editableBrush = value as EditableBrush;
			// A value that is not an EditableBrush becomes null here and is passed on as null.
			BriveVik.Drawing.Brush brush = editableBrush;
			// A result that is not a Brush makes the first cast throw; nothing here catches it.
			return (EditableBrush)(BriveVik.Drawing.Brush)winbase.EditValue(context, provider, brush);
		}

		/// <summary>
		/// gets the edit style
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return winbase.GetEditStyle(context);
		}
	}
}
