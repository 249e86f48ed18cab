/*
 * Lists the ways IRegion.Combine merges a shape into a region.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum CombineMode
	{
		Replace,
		Intersect,
		Union,
		Xor,
		Exclude,
		Complement
	}
}
