/*
 * Three exclusive display states; Default is zero, so it is the default value.
 */
namespace BriveVik.Common.Controls.PropertyEditors
{
	public enum DisplayStates
	{
		Default,
		Collapsed,
		Hidden
	}
}
