namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
#pragma warning disable 1591

	/// <summary>
	/// Sadly, MetricUnit misses any form of equivalent of MapUnit.Meters for world unit supplement. 
	/// Hence we introduce an own definition which has @m and @doc (which the original MetricUnit has for some reason) in the range of the pseudo-enums.
	/// </summary>
	public enum MetricUnitEx
	{
		/// <summary>
		/// Values start at 1, so zero is not a valid unit.
		/// </summary>
		Cm = 1,
		Mm,
		Pt,
		M,			// MapUnit.Meter, the map system's property
		Inch,
		Km,
		Doc,		// legacy
		Twip,		// legacy
		UsMile,
		Yard,
		Foot,
		/// <summary>
		/// Pixel and World sit near int.MaxValue, well away from the consecutive real units.
		/// </summary>
		Pixel = int.MaxValue - 2,
		World = int.MaxValue - 1,
	}
}
