using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// Drop-down editor for RTF texts; the field comes from <see cref="CreateRTFTextfield"/>, so
	/// derived editors can offer their own.
	/// </summary>
	public class RTFTextEditor : LTTypeEditor
	{
		private IWindowsFormsEditorService edSvc;

		public RTFTextEditor()
		{
		}

		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.DropDown;
		}

		public override bool IsDropDownResizable
		{
			get { return true; }
		}

		/// <summary>
		/// Creates the field the text is edited in.
		/// </summary>
		protected virtual RTFTextfield CreateRTFTextfield(ITypeDescriptorContext context)
		{
			return new RTFTextfield();
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			edSvc = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
				return value;

			using (var textfield = CreateRTFTextfield(context))
			{
				textfield.Rtf = value as string;
				textfield.CloseRequested += textfield_CloseRequested;
				edSvc.DropDownControl(textfield);
				textfield.CloseRequested -= textfield_CloseRequested;

				// Only an explicit cancel keeps the old value.
				if (!textfield.Cancelled)
					return textfield.Rtf;
			}
			return value;
		}

		private void textfield_CloseRequested(object sender, EventArgs e)
		{
			if (edSvc != null)
				edSvc.CloseDropDown();
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
