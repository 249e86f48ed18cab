/*
 * Chooses whether a Klassensumme is hidden, or shown absolute, percentual or both.
 */
#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	public enum ShowKlassensummeOptions
	{
		Hide,
		Absolute,
		Percentual,
		Both,
	}
}
