/*
 * Given legend hit information, this names the windowless container to work on and yields the
 * child components that match the hit.
 */
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse
{
	public interface ILegendEntryHitInfoSelectionTarget
	{
		IWindowlessContainer GetTargetContainer();
		IEnumerable<IWindowlessComponent> GetMatchingChilds(LegendBuilderHitInfo hitInfo);
	}
}
