/*
 * Enumerates an implementer's highlightable regions, each one a legend entry paired with its area.
 */
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse
{
	public interface IHighlightableRegions
	{
		IEnumerable<IHighlightableRegion> GetHighlightableRegions();
	}
}
