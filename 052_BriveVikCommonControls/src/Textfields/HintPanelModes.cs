/*
 * Two hint-panel modes, Default (zero, so the default value) and NotificationBar.
 */
namespace BriveVik.Common.Controls.Textfields {
	public enum HintPanelModes
	{
		Default,
		NotificationBar
	}
}
