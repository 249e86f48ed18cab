using BriveVik.GeocoderService.Models.Common.Transportation;

namespace BriveVik.Maps.Services
{
	/// <summary>
	/// Rechnet einen Reichweitenwert zwischen Entfernung (Meter) und Fahrzeit (Minuten) um, über
	/// eine angenommene Durchschnittsgeschwindigkeit. Gleiche Arten und andere Arten bleiben
	/// unverändert.
	/// </summary>
	public static class RangeValueConversion
	{
		/// <summary>
		/// Angenommene Durchschnittsgeschwindigkeit in km/h.
		/// </summary>
		public const double AverageVelocityKmH = 50.0;

		private const double MetersPerMinute = AverageVelocityKmH * 1000.0 / 60.0;

		public static double ConvertRange(double value, RangeTypes from, RangeTypes to)
		{
			if (from == to)
				return value;
			if (from == RangeTypes.Distance && to == RangeTypes.Time)
				return value / MetersPerMinute;
			if (from == RangeTypes.Time && to == RangeTypes.Distance)
				return value * MetersPerMinute;
			return value;
		}
	}
}
