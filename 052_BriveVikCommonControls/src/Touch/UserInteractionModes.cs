/*
 * Two interaction modes, Mouse and Touch; Mouse is zero and the default.
 */
namespace BriveVik.Common.Controls.Touch {
	public enum UserInteractionModes
	{
		Mouse,
		Touch
	}
}
