/*
 * Makes the column factory produce PTV geocoding columns through its creation override.
 */
using BriveVik.Easymap.App.CalculatedData.Geocoding;

namespace BriveVik.PTVConnector.EM.CalculatedData
{
	public class PTVGeocodingColumnFactory : GeocodingColumnFactory
	{
		protected override GeocodingColumn CreateColumn()
		{
			return new PTVGeocodingColumn();
		}
	}
}
