/*
 * Lets a property grid edit an image file path through a modal open-file dialog. EditValue seeds
 * the dialog with the current string value, shows it through the shared helper with list and
 * preview views, and returns the chosen path, or the old value on cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.FileDialogs.UI;
using BriveVik.Drawing.Design;

namespace BriveVik.Easymap.Publisher.Model.Treeview.UI
{

	public class PublisherImageFileEditor : LTTypeEditor
	{
		private string m_Filter = TypeEditors_Resources.ImageFormatString;

		public PublisherImageFileEditor()
		{
		}

		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			// Without the editor service no dialog can be shown, so null is returned instead of
			// the current value.
			if(svc == null)
				return null;

			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = this.m_Filter;

				if(value is string)
					dialog.FileName = (string)value;

				dialog.RestoreDirectory = true;

				// If the service is not a window, the owner is null.
				var owner = svc as IWin32Window;
				if ((FileOpenHelper.ShowFileOpenWithAppearance.ShowDialog(dialog, owner, FileDialogExtender.DialogViewTypes.ListView | FileDialogExtender.DialogViewTypes.Preview | FileDialogExtender.DialogViewTypes.ViewMask)) == DialogResult.OK)
				{
					return dialog.FileName;
				}

				return value;
			}
		}
		/// <summary>
		/// No thumbnail is painted next to the value in the grid.
		/// </summary>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
