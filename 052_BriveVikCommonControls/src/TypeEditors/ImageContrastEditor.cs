using BriveVik.Common.Conversion;
using BriveVik.Drawing.Design;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// editor for image contrast
	/// </summary>
	public class ImageContrastEditor : LTTypeEditor
	{
		private IWindowsFormsEditorService edSvc;

		/// <summary>
		/// constructor
		/// </summary>
		public ImageContrastEditor()
			: base()
		{ }

		/// <summary>
		/// gets the edit style
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.DropDown;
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
			// Have to do this, but this service isn't important in this solution, 
			// so don't throw an exception if the service cannot be returned
			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
			{
				return null;
			}

			HScrollBar sb = new HScrollBar();
			sb.Minimum = 0;
			// The range 0–200 covers contrast 0.0 to 2.0 in steps of 0.01.
			sb.Maximum = 200 + sb.LargeChange - 1;
			// Example: 1.25 becomes 125. A value outside 0–2 is clamped to that range.
			sb.Value = Math.Max(0, Math.Min(200, (int)(value.ToDoubleOrDefault() * 100.0)));

			edSvc.DropDownControl(sb);

			// The result is divided back by 100 and always returned as a float.
			return ((float)sb.Value) / 100f;
		}
	}
}
