/*
 * Edits a text property in a drop-down MultilineTextfield. The current value's text is loaded, the
 * field's CloseRequested closes the drop-down through the editor service stored by EditValue, and
 * the edited text is returned unless the field reports Cancelled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// Drop-down editor for multi-line texts (<see cref="LTTypeEditor"/> form of
	/// <see cref="MultilineTextEditor"/>).
	/// </summary>
	public class MultilineTextEditorWinforms : LTTypeEditor
	{
		/// <summary>
		/// Kept so the CloseRequested handler can close the drop-down.
		/// </summary>
		private IWindowsFormsEditorService edSvc;

		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			// Without an editor service the property is set to null.
			if (edSvc == null)
				return null;

			var mltf = new MultilineTextfield();
			// A null value sets no text on the field.
			if (value != null)
				mltf.Text = value.ToString();
			mltf.CloseRequested += mltf_CloseRequested;
			edSvc.DropDownControl(mltf);

			// Only an explicit cancel keeps the old value.
			if (!mltf.Cancelled)
				return mltf.Text;

			return value;
		}

		private void mltf_CloseRequested(object sender, EventArgs e)
		{
			if (edSvc == null)
				return;
			edSvc.CloseDropDown();
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			// No preview is painted in the value cell.
			return false;
		}
	}
}
