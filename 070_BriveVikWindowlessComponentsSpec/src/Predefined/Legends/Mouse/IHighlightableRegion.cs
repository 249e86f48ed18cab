/*
 * Pairs a legend entry with the parallelogram area that can be highlighted for it.
 */
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse
{
	public interface IHighlightableRegion
	{
		ILegendListEntry LegendListEntry { get; }
		ParallelogramF Region { get; }
	}
}
