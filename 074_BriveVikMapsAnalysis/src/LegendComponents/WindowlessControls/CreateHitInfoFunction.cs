/*
 * Delegate that turns a numeric value into a legend builder hit info object.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
#pragma warning disable 1591

	public delegate LegendBuilderHitInfo CreateHitInfoFunction(double value);
}
