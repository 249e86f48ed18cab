/*
 * Data source converter that turns on its base class's null-value option.
 */
using BriveVik.Data.Common.TypeConverters;

namespace BriveVik.Maps.Providers.MELRANIA
{
	public class LookupDataSourceConverter : DataSourceConverter
	{
		protected override bool AddNullValue()
		{
			return true;
		}
	}
}
