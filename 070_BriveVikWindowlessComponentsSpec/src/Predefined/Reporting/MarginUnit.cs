using System.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	/// <summary>
	/// Margins are given either in map kilometers or as a percentage of the map.
	/// </summary>
	[TypeConverter(typeof(MarginUnitConverter))]
	public enum MarginUnit
	{
		MapKilometer,
		MapPercent,
		// Other names the callers use for the values above.
		Meters = MapKilometer,
		Percent = MapPercent
	}
}
