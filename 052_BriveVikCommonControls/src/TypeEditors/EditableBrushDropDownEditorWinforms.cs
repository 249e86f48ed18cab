/*
 * Adapts the Winforms brush drop-down editor to EditableBrush values: the value is handed on as a
 * BriveVik.Drawing.Brush, the result is converted back to EditableBrush, and the edit style is
 * delegated as well.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using BriveVik.Common.Conversion;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.Graphics.TypeEditors.Helpers;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// editor for EditableBrushDropDownEditorWinforms
	/// </summary>
	[PreferredDisplaySize(32, 16)]
	[BaseTypeEditor(typeof(BriveVik.Common.TypeEditors.EditableBrushDropDownEditor))]
	public class EditableBrushDropDownEditorWinforms : BriveVik.Common.TypeEditors.EditableBrushDropDownEditor
	{
		/// <summary>
		/// Inner editor that does the editing and decides the edit style.
		/// </summary>
		BrushDropDownEditorWinforms winbase = new BrushDropDownEditorWinforms();

		/// <summary>
		/// edits a value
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
		public override BriveVik.Drawing.Design.LTTypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return winbase.GetEditStyle(context);
		}
	}
}
