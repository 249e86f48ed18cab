/*
 * A container with a settable viewport and intended viewport, plus a read-only default viewport
 * and transform matrix.
 */
namespace BriveVik.WindowlessComponents
{
	using BriveVik.Drawing.Drawing2D;

	public interface IWindowlessZoomableContainer : IWindowlessContainer
	{
		ParallelogramF Viewport { get; set; }

		ParallelogramF IntendedViewport { get; set; }

		ParallelogramF DefaultViewport { get; }

		Matrix Transform { get;}
	}
}
