/*
 * Shows a format setting's own settings page as the only page of a modal wizard dialog. A data
 * column is first resolved to its setting, and the setting to its page. A setting without a page
 * gives DlgResult.Abort and opens no dialog.
 */
using System.Data;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.UIElements;

namespace BriveVik.Data.Common.Winforms
{
	/// <summary>
	/// The Windows Forms side of the format settings: shows a setting's settings page in a dialog.
	/// The Initializer makes it the default provider.
	/// </summary>
	public class WinformsFormatSettingsProvider : FormatSettingsProvider, IFormatSettingsProviderUI
	{
		/// <summary>
		/// True only when the setting implements IFormatSettingUI and has a settings page. This is
		/// the same test that keeps the setting overload of DisplaySettingsDialog from returning
		/// Abort.
		/// </summary>
		public override bool CanDisplaySettingsDialog(IFormatSetting setting) {
			return ((setting as IFormatSettingUI)?.SettingsControl != null);
		}

		public DlgResult DisplaySettingsDialog(IWindow wnd, DataColumn col) {
			IFormatSetting fs = FromDataColumn(col);
			return DisplaySettingsDialog(wnd, fs);
		}

		public virtual DlgResult DisplaySettingsDialog(IWindow wnd, WizardPage settingsPage) {
			using(WizardDialog wd = new WizardDialog()) {

			wd.Title = BriveVik.Easymap.App.FormatSettingsProvider_Resources.Formateinstellungen;
			wd.Caption = "";
			wd.Description = "";
			wd.FormBorderStyle = FormBorderStyle.FixedDialog;
			wd.AutoFillCaption = false;
			wd.UsePageCaptionAsTitle = false;

			wd.WizardMode = WizardModes.SinglePage;

			// The dialog takes the page's size so that its single page fills it.
			wd.Width = settingsPage.Width;
			wd.Height = settingsPage.Height;

			// Page texts still holding the literal "Caption" or "Description" are cleared so they
			// do not show in the dialog.
			if(settingsPage.Caption == "Caption") settingsPage.Caption = "";
			if(settingsPage.Description == "Description") settingsPage.Description = "";

			wd.Pages.Add(settingsPage);
			return (DlgResult)wd.ShowDialog(wnd.ToWin32());
			}
		}

		public virtual DlgResult DisplaySettingsDialog(IWindow wnd, IFormatSetting setting) {
			WizardPage settingsPage = (setting as IFormatSettingUI)?.SettingsControl;
			if(settingsPage == null) return DlgResult.Abort;
			return DisplaySettingsDialog(wnd, settingsPage);
		}
	}
}
