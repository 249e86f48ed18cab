/*
 * Maps an original float size to a drawn size for a given graphics context.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
#pragma warning disable 1591

	public interface INonlinearGraphicScaleDependentSizeLogic
	{
		float GetSize(IGraphics g, float fOriginalSize);
	}
}
