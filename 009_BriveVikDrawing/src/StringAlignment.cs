/*
 * Near, centered or far placement of text within its layout area.
 */
namespace BriveVik.Drawing
{
	public enum StringAlignment
	{
		Near,
		Center,
		Far
	}
}
