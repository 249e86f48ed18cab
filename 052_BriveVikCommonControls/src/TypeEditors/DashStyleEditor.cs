using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using DrawingDashStyle = BriveVik.Drawing.Drawing2D.DashStyle;
using BriveVik.Common.Graphics.TypeEditors;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// editor for Drawing.Drawing2D.DashStyle
	/// </summary>
	[BaseTypeEditor(typeof(BriveVik.Common.Graphics.TypeEditors.DashStyleEditor))]
	public class DashStyleEditor : BriveVik.Common.Graphics.TypeEditors.DashStyleEditor
	{
		/// <summary>
		/// Stored in a field so lcc_SelectedIndexChanged can close the drop-down that EditValue
		/// opened.
		/// </summary>
		private IWindowsFormsEditorService edSvc;

		/// <summary>
		/// constructor
		/// </summary>
		public DashStyleEditor()
			: base()
		{
		}

		/// <summary>
		/// edit style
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
			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
			{
				return null;
			}

			DashStyleList lcc = new DashStyleList();
			// A value of another type leaves the list without a selection.
			if (value is DrawingDashStyle)
			{
				lcc.SelectedItem = (DrawingDashStyle)value;
			}
			// use an event to determine when the value is picked from Windows Forms Control
			lcc.SelectedIndexChanged += new EventHandler(lcc_SelectedIndexChanged);
			// This call blocks until the drop-down closes, so the selection is read afterwards.
			edSvc.DropDownControl(lcc);

			// The result is whatever the list holds when it closes, not the input value.
			return lcc.SelectedItem;
		}

		/// <summary>
		/// event handler for selected index changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lcc_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (edSvc == null)
				return;

			// Any change of selection, including by keyboard, closes the drop-down at once.
			edSvc.CloseDropDown();
		}
	}
}
