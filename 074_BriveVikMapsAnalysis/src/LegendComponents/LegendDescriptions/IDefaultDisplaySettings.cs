/*
 * Exposes the DisplayProperties an implementer offers as its display defaults.
 */
#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions
{
	public interface IDefaultDisplaySettings
	{
		DisplayProperties DisplayDefaults { get; }
	}
}
