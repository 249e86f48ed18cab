/*
 * Names the world, page and device coordinate spaces, numbered zero to two.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum CoordinateSpace
	{
		World = 0,
		Page = 1,
		Device = 2
	}
}
