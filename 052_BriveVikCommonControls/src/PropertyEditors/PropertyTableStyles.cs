/*
 * Two property-table styles; WinformsPropertyGrid is zero and therefore the default value.
 */
namespace BriveVik.Common.Controls.PropertyEditors
{
	public enum PropertyTableStyles
	{
		WinformsPropertyGrid,
		LtTeam
	}
}
