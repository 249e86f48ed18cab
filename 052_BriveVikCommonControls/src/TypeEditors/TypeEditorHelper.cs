using System;
using System.ComponentModel;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	public static class TypeEditorHelper
	{
		/// <summary>
		/// The LTTypeEditor registered for the type (EditorAttribute), or null when it has none.
		/// </summary>
		public static LTTypeEditor GetTypeEditor(Type type)
		{
			if (type == null)
				return null;
			return TypeDescriptor.GetEditor(type, typeof(LTTypeEditor)) as LTTypeEditor;
		}
	}
}
