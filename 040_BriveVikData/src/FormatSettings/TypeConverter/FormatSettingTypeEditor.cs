/*
 * A modal property-grid editor that opens the current format-settings provider's dialog for a
 * setting, owned by the top-level window of the hosting control. It needs an editor service and a
 * host control. A cancelled dialog keeps the original value, and otherwise a clone of the setting
 * is returned.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Winforms;

namespace BriveVik.Data.FormatSettings.TypeConverter
{
	/// <summary>
	/// Example to demo DataForams UI implementation
	/// </summary>
	public class FormatSettingTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <inheritdoc />
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
				return null;

			IFormatSetting fmt = (IFormatSetting)value;

			// Falls back to a Control service when the editor service is not itself a control, and
			// with neither the setting comes back unchanged.
			Control ctrl = edSvc as Control;
			if (ctrl == null)
				ctrl = (Control)provider.GetService(typeof(Control));

			if (ctrl == null)
			{
				return fmt;
			}

			// Without a UI-capable provider the edit yields null, not the original value.
			if (!(FormatSettingsProvider.Current is IFormatSettingsProviderUI))
				return null;

			DlgResult result = ((IFormatSettingsProviderUI)FormatSettingsProvider.Current).DisplaySettingsDialog(ctrl?.TopLevelControl.ToIWindow(), fmt);
			if (result == DlgResult.Cancel)
				return value;
			if (fmt == null)
				return null;
			return ((ICloneable)fmt).Clone(); // Return a different instance, to trigger re-initialization when required.
		}
	}
}
