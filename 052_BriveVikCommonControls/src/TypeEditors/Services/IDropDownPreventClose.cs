/*
 * Contract with a single PreventClose method that returns a bool.
 */
namespace BriveVik.Common.Controls.TypeEditors.Services {
	public interface IDropDownPreventClose {
		bool PreventClose();
	}
}
