/*
 * Tells whether a new transform goes before or after the existing one.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum MatrixOrder
	{
		Prepend,
		Append,
	}
}
