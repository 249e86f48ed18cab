/*
 * Why a numeric up-down value was committed: Return, arrow click, leaving or code.
 */
namespace BriveVik.Common.Controls.Textfields
{
	public enum NumericUpDownCommitReasons
	{
		ReturnPressed,
		UpDownClicked,
		LeaveControl,
		ForcedProgrammatically
	}
}
