using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Conversion;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// PercentEditor for Windows Forms: a drop-down slider with a number field, limited to
	/// <see cref="PercentEditor"/>'s MinimumValue and MaximumValue and shown in percent (a factor
	/// of 1 shows as 100). The edited value keeps the type it came in (float, double or decimal).
	/// </summary>
	[BaseTypeEditor(typeof(BriveVik.Common.TypeEditors.PercentEditor))]
	public class PercentEditorWinforms : BriveVik.Common.TypeEditors.PercentEditor
	{
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var edSvc = (IWindowsFormsEditorService)provider?.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
				return value;

			float min = Math.Min(MinimumValue, MaximumValue);
			float max = Math.Max(MinimumValue, MaximumValue);
			using (var slider = new PercentSlider())
			{
				slider.ValueMinimum = min;
				slider.ValueMaximum = max;
				slider.DisplayMinimum = (int)Math.Round(min * 100);
				slider.DisplayMaximum = (int)Math.Round(max * 100);
				float current = value == null ? min : (float)LTConvert.ToDoubleOrDefault(value);
				slider.Value = Math.Max(min, Math.Min(max, current));

				edSvc.DropDownControl(slider);

				float result = slider.Value;
				if (value is double) return (double)result;
				if (value is decimal) return (decimal)result;
				return result;
			}
		}
	}
}
