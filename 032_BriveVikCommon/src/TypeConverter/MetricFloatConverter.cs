/*
 * Two metric number converters that only fix the unit passed to the base converter, one for
 * centimeters and one for meters.
 */
using System.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Common.TypeConverter
{
	public class MetricFloatConverterCm : MetricFloatConverter
	{
		public MetricFloatConverterCm() : base(BriveVik.Common.Graphics.Metric.MetricUnit.Cm) { }
	}
	public class MetricFloatConverterM : MetricFloatConverter
	{
		public MetricFloatConverterM() : base(BriveVik.Common.Graphics.Metric.MetricUnit.M) { }
	}
}
