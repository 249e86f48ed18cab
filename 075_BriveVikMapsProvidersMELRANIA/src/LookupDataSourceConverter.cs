using BriveVik.Data.Common.TypeConverters;

namespace BriveVik.Maps.Providers.MELRANIA
{
	public class LookupDataSourceConverter : DataSourceConverter
	{
		public LookupDataSourceConverter()
		{
			// Adds an empty choice so the lookup data source can be cleared.
			AddNullValue = true;
		}
	}
}
