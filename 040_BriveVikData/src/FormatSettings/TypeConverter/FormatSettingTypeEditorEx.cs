/*
 * A drop-down property-grid editor that hosts a chooser control and closes the drop-down on the
 * chooser's ValueChanged event. The editor service is kept in a field only while DropDownControl
 * blocks, so the handler can close the drop-down. Clearing the field afterwards makes later change
 * events do nothing.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Data.FormatSettings.TypeConverter.Controls;

namespace BriveVik.Data.FormatSettings.TypeConverter
{
	/// <inheritdoc />
	/// <summary>
	/// Example to demo DataForams UI implementation with custom editor
	/// </summary>
	public class FormatSettingTypeEditorEx : UITypeEditor
	{
		private IWindowsFormsEditorService m_edSvc;

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <inheritdoc />
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (m_edSvc == null)
				return null;

			FormatSettingsChooserControl dlg = new FormatSettingsChooserControl();
			// The Value setter throws on null, so only a setting is handed over.
			if (value is IFormatSetting)
				dlg.Value = (IFormatSetting)value;
			// Subscribed after the initial value is assigned, so that assignment cannot trigger a
			// close before the drop-down opens.
			dlg.ValueChanged += dlg_ValueChanged;
			dlg.Width = BriveVik.Common.Controls.TypeEditors.Helper.EditorServiceHelper.GetLabelWidth(m_edSvc, 100);
			m_edSvc.DropDownControl(dlg);
			m_edSvc = null;
			// The chooser's value after closing is the result, and the handler is detached before
			// the control is disposed.
			object result = dlg.Value;
			dlg.ValueChanged -= dlg_ValueChanged;
			dlg.Dispose();
			return result;
		}

		private void dlg_ValueChanged(object sender, EventArgs e)
		{
			if (m_edSvc == null)
				return;
			m_edSvc.CloseDropDown();
		}
	}
}
