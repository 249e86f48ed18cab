/*
 * Two panel colorization modes, Uni and Sunken; Uni is zero and the default.
 */
namespace BriveVik.Common.Controls.RadioButtonGroups
{
	public enum ItemPanelColorizationModes
	{
		Uni,
		Sunken
	}
}
