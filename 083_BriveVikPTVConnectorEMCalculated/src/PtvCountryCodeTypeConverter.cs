/*
 * Pairs the Country codes null, D, A and CH by position with resource labels, null standing for
 * all countries.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.PTVConnector.EM.CalculatedData
{
	public class PtvCountryCodeTypeConverter : KlartextTypeConverter
	{
		public PtvCountryCodeTypeConverter()
			: base(
				new object[] { null, "D", "A", "CH" },
				new[] { GeocodingColumn_Resources.AlleLaender, GeocodingColumn_Resources.Deutschland, GeocodingColumn_Resources.Oesterreich, GeocodingColumn_Resources.Schweiz })
		{
		}
	}
}
