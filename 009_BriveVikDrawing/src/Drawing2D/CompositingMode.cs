/*
 * Chooses whether drawn pixels blend over the destination or replace it.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum CompositingMode
	{
		SourceOver,
		SourceCopy
	}
}
