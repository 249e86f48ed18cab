/*
 * Holds three saved IGraphicsStateEx values: the clip, the transform and the inner transform.
 */
namespace BriveVik.WindowlessComponents
{
	using BriveVik.Drawing;

	public struct WcGraphicsState
	{
		public IGraphicsStateEx  SavedClip;
		public IGraphicsStateEx SavedTransform;
		public IGraphicsStateEx SavedInnerTransform;
	}
}
