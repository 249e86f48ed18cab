/*
 * Internal read-only flag that says whether the mouse is over a drop-down button.
 */
namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	internal interface IMouseOverDropDownButton
	{
		bool IsMouseOverDropDownButton { get; }
	}
}
