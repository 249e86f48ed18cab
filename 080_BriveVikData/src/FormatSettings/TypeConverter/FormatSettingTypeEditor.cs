/*
 * Edits a format setting in a property grid through the provider's modal settings dialog,
 * returning a clone of the edited setting.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

namespace BriveVik.Data.FormatSettings.TypeConverter
{
	/// <summary>
	/// 
	/// </summary>
	public class FormatSettingTypeEditor : UITypeEditor
	{
		/// <summary>
		/// 
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
		
		/// <summary>
		/// 
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(
				typeof(IWindowsFormsEditorService));
			// Without an editor service the method returns null instead of the current value.
			if(edSvc == null)
			{
				return null;
			}

			IFormatSetting fs = (IFormatSetting)value;
			
			IWin32Window parentWindow = context as IWin32Window;
			// Cancel returns the value unchanged; otherwise a clone of the setting the dialog
			// worked on is returned, or null when none was passed in.
			if(FormatSettingsProvider.Current.DisplaySettingsDialog(parentWindow, fs) == DialogResult.Cancel)
			{
				return value;
			}
			
			if (fs == null)
			{
				return null;
			}
			return ((ICloneable)fs).Clone();
		}
	}
}
