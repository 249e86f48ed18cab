/*
 * Lets the user pick an image file in a modal open-file dialog, shown in thumbnail view with the
 * image-format filter, and returns the chosen file name. If the provider has no editor service or
 * owner window, or the dialog does not end with OK, the incoming value is returned unchanged.
 */
namespace BriveVik.Common.Controls.TypeEditors
{
	using System;
	using System.ComponentModel;
	using BriveVik.Common.Controls;
	using BriveVik.Common.Controls.FileDialogs;
	using BriveVik.Drawing.Design;

	public class ImageFileEditor : LTTypeEditor
	{
		private string m_Filter = TypeEditors_Resources.ImageFormatString;

		public ImageFileEditor()
		{
		}

		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider,
			object value)
		{
			var edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService<System.Windows.Forms.Design.IWindowsFormsEditorService>();

			if (edSvc == null) return value;

			var owner = provider.GetService<System.Windows.Forms.IWin32Window>();

			if (owner == null) return value;

			var args = new OpenFileDialogArgs();

			args.Parent = owner;
			args.Filter = m_Filter;

			// Only a string value seeds the dialog's file name. Any other value leaves it unset.
			if (value is string)
				args.Filename = (string)value;

			args.DefaultExtension = "emf";

			args.DialogViewType = global::BriveVik.Common.Controls.FileDialogs.DialogViewTypes.Thumbnails;

			var result = FileDialog.ShowOpenFileDialog(args, false);
			if (result != System.Windows.Forms.DialogResult.OK) return value;

			// Records the pick in the recently used list, which happens only after OK.
			args.AddSelectedFileToMru();

			return args.Filename;
		}

		/// <summary>
		/// False, so the property grid paints no preview for this value.
		/// </summary>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}

	}
}
