/*
 * Three exclusive availability levels; Always is zero and so the default value.
 */
namespace BriveVik.Common.Controls.Toolstrips {
	public enum Avalablility {
		Always,
		AtDefaultMode,
		InContextMenu
	}
}
