/*
 * Line width converter that shows the Haarlinie resource text for a zero value instead of a
 * number.
 */
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Properties;

namespace BriveVik.Common.TypeConverter
{
	//190114170 Namenskonvention: Abgeleitete Konverter mit "As" kennzeichnen
	public class MetricFloatConverterLineWidth0AsHaarlinie : MetricFloatConverterLineWidth
	{
		public MetricFloatConverterLineWidth0AsHaarlinie()
		{
			RepresentationOf0 = Resources.Haarlinie;
		}
	}
}
