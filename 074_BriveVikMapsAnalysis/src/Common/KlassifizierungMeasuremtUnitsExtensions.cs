using BriveVik.Drawing;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Rechnet die Einheit, in der eine Größenklassifizierung angegeben ist, in einen
	/// <see cref="SizeScale"/> um.
	/// </summary>
	public static class KlassifizierungMeasuremtUnitsExtensions
	{
		/// <summary>
		/// MeasurementTarget: die Größe ist eine Ausgabegröße, Faktor 1. LayerCoordinates: die
		/// Größe ist in Koordinaten des Themas, Faktor 1 in Weltkoordinaten. LayerMetric: die
		/// Größe ist in Metern und wird am Punkt pt mit den Koordinaten pro Meter der Projektion
		/// des Themas in Koordinaten umgerechnet.
		/// </summary>
		public static SizeScale GetFactorKlassifizierungToMeasurement(this KlassifizierungMeasuremtUnits unit, GeographicLayer layer, PointF pt)
		{
			return GetFactor(unit, layer?.ProjectionSettings, pt);
		}

		public static SizeScale GetFactorKlassifizierungToMeasurement(this KlassifizierungMeasuremtUnits unit, GeographicArea map, PointF pt)
		{
			return GetFactor(unit, map?.ProjectionSettings, pt);
		}

		private static SizeScale GetFactor(KlassifizierungMeasuremtUnits unit, SpatialReference sr, PointF pt)
		{
			switch (unit)
			{
				case KlassifizierungMeasuremtUnits.LayerCoordinates:
					return new SizeScale(1f, 1f, true);
				case KlassifizierungMeasuremtUnits.LayerMetric:
					if (SpatialReference.IsNullOrEmpty(sr))
						return new SizeScale(1f, 1f, true);
					var cpm = DistanceCalculation.GetCoordinatesPerMeter(pt, sr);
					return new SizeScale((float)cpm.DirectionLon, (float)cpm.DirectionLat, true);
				default:
					return new SizeScale();
			}
		}
	}
}
