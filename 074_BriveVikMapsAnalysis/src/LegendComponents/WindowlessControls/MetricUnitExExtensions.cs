using System;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
	/// <summary>
	/// Conversion of the extended unit to the plain metric unit.
	/// </summary>
	public static class MetricUnitExExtensions
	{
		/// <summary>
		/// The real units share their values with MetricUnit; Pixel becomes MetricUnit.Pixel. World has
		/// no metric counterpart.
		/// </summary>
		public static MetricUnit ToMetricUnit(this MetricUnitEx unit)
		{
			if (unit == MetricUnitEx.Pixel)
				return MetricUnit.Pixel;
			if (unit == MetricUnitEx.World)
				throw new ArgumentException("MetricUnitEx.World has no metric unit.", nameof(unit));
			return (MetricUnit)(int)unit;
		}
	}
}
