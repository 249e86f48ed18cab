using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Conversion;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// LineWidthEditorPt for Windows Forms: a drop-down list of line widths in points; the value
	/// is stored in <see cref="LineWidthEditorPt.MeasurementUnit"/>.
	/// </summary>
	[BaseTypeEditor(typeof(BriveVik.Common.TypeEditors.LineWidthEditorPt))]
	public class LineWidthEditorPtWinforms : BriveVik.Common.TypeEditors.LineWidthEditorPt
	{
		private IWindowsFormsEditorService edSvc;

		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
				return null;

			var lc = new LineWidthList();
			if (value != null)
			{
				// The list holds point values, so the stored value is converted to points.
				float f = (float)LTConvert.ToDoubleOrDefault(value);
				lc.SelectedItem = MetricUnitExtensions.ChangeUnit(f, MeasurementUnit, MetricUnit.Pt);
			}
			lc.SelectedIndexChanged += new EventHandler(lcc_SelectedIndexChanged);
			lc.Treat0AsHaarlinie = Treat0AsHaarline;
			edSvc.DropDownControl(lc);

			if (lc.SelectedItem == null)
				return null;
			return MetricUnitExtensions.ChangeUnit((float)lc.SelectedItem, MetricUnit.Pt, MeasurementUnit);
		}

		private void lcc_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (edSvc == null)
				return;
			edSvc.CloseDropDown();
		}
	}
}
