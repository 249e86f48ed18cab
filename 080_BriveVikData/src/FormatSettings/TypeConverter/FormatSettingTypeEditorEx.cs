/*
 * Edits a format setting in a drop-down that shows the chooser control, closing it as soon as the
 * control reports a new value and returning the control's Value. m_edSvc is held only while the
 * drop-down is open, so ValueChanged events outside that time are ignored.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using BriveVik.Data.FormatSettings.TypeConverter.Controls;
using BriveVik.Common.Controls.TypeEditors.Helper;

namespace BriveVik.Data.FormatSettings.TypeConverter
{
	/// <summary>
	/// 
	/// </summary>
	public class FormatSettingTypeEditorEx : UITypeEditor
	{
		IWindowsFormsEditorService m_edSvc;

		/// <summary>
		/// 
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}
		
		/// <summary>
		/// 
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_edSvc = (IWindowsFormsEditorService)provider.GetService(
				typeof(IWindowsFormsEditorService));
			if(m_edSvc == null)
			{
				return null;
			}

			FormatSettingsChooserControl dlg = new FormatSettingsChooserControl();
			// Only a setting is handed over, as the Value setter throws on null; otherwise the
			// control starts on its first entry.
			if(value is IFormatSetting)
			{
				dlg.Value = (IFormatSetting)value;
			}
			dlg.ValueChanged += new EventHandler(dlg_ValueChanged);
			dlg.Width = EditorServiceHelper.GetLabelWidth(m_edSvc, 100);
			// DropDownControl blocks until the drop-down closes, either through the ValueChanged
			// handler or by the user.
			m_edSvc.DropDownControl(dlg);
			m_edSvc = null;
			// If the user closes the drop-down without choosing, this is the value passed in, or
			// the first list entry when no setting was passed in.
			object result = dlg.Value;
			dlg.ValueChanged -= new EventHandler(dlg_ValueChanged);
			dlg.Dispose();
			return result;
		}

		/// <summary>
		/// 
		/// </summary>
		void dlg_ValueChanged(object sender, EventArgs e)
		{
			if(m_edSvc == null)
			{
				return;
			}
			m_edSvc.CloseDropDown();
		}
	}
}
