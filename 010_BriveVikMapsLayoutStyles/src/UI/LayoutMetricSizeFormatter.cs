/*
 * Converts sizes between layout units and points for display. Coordinate sizes become meters on
 * the earth via CoordinatesPerMeter, and meter sizes are multiplied by Scale and then converted to
 * points. The reverse path undoes the same steps in the opposite order, and both settable
 * properties default to 1.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;


namespace BriveVik.Maps.Layout.Styles.UI
{
	/// <summary>
	/// Größenformatierung, die Koordinaten- und Metergrößen auf der Erdoberfläche in Punkt umrechnet
	/// </summary>
	public class LayoutMetricSizeFormatter : ISizeFormatting
	{
		public LayoutMetricSizeFormatter(IMetric layoutMetric)
		{
			if (layoutMetric == null)
			{
				throw new ArgumentNullException(nameof(layoutMetric));
			}
			this.LayoutMetric = layoutMetric;
		}

		public IMetric LayoutMetric { get; }

		#region ISizeFormatting Members

		public double CoordinatesPerMeter { get; set; } = 1.0;
		public double Scale { get; set; } = 1.0;

		public IEnumerable<Units> SupportedUnits => new[] { Units.Coordinates, Units.mEarth, Units.pt };

		public MetricFloat ToUserFormattedSize(double size, Units unit)
		{
			double effektiveGröße = size;

			// Example: 500 coordinates at 100 per meter give 5 m, and with Scale 2 that becomes 10
			// m before the conversion to points. A pt size skips both steps and is returned
			// unchanged.
			if (unit == Units.Coordinates)
			{
				// Koordinateneinheiten rechnen wir in Meter auf der Erdoberfläche um
				effektiveGröße = effektiveGröße / this.CoordinatesPerMeter;
				unit = Units.mEarth;
			}

			if (unit == Units.mEarth)
			{
				var gerätegröße = effektiveGröße * Scale;
				effektiveGröße = MetricUnitExtensions.ChangeUnit((float)gerätegröße, MetricUnit.mEarth, MetricUnit.Pt);
				unit = Units.pt;
			}

			return new MetricFloat((float)effektiveGröße, MetricUnit.Pt);
		}

		public double FromUserFormattedSize(MetricFloat size, Units unit)
		{
			float ptSize = size.ToScalar(MetricUnit.Pt);
			if (unit == Units.pt)
			{
				return ptSize;
			}

			// Reverses the forward path: the points go back to 10 m, division by Scale 2 gives 5
			// m, and 100 coordinates per meter give 500. Any unit other than pt or mEarth falls
			// through to the coordinate result.
			float ptWide = MetricUnitExtensions.ChangeUnit(ptSize, MetricUnit.Pt, MetricUnit.mEarth);
			double result = ptWide / this.Scale;
			if (unit == Units.mEarth)
			{
				return result;
			}

			double coordinatesSize = result * CoordinatesPerMeter;
			TraceHelper.Assert(unit == Units.Coordinates, "Unbekannte Einheit");
			return coordinatesSize;

		}

		#endregion
	}
}
