/*
 * Alternate or winding fill rule, exposed by IGraphicsPath through its FillMode property.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum FillMode
	{
		Alternate,
		Winding
	}
}
