/*
 * Format settings UI: one interface exposes a settings wizard page, the other opens a settings
 * dialog for a column, a page or a setting.
 */
using System.Data;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.UIElements;

namespace BriveVik.Data.Common.Winforms
{
	public interface IFormatSettingUI
	{
		WizardPage SettingsControl { get; }
	}

	public interface IFormatSettingsProviderUI
	{
		DlgResult DisplaySettingsDialog(IWindow wnd, DataColumn col);
		DlgResult DisplaySettingsDialog(IWindow wnd, WizardPage settingsPage);
		DlgResult DisplaySettingsDialog(IWindow wnd, IFormatSetting setting);
	}
}
