using System.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Converter;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Physical.Creation;

namespace BriveVik.Maps.Providers.MELRANIA
{
	public class LookupColumnTypeConverter : ColumnTypeConverter
	{
		protected override DataSourceBase GetDataSourceFromContext(ITypeDescriptorContext context)
		{
			// Without an MelraniaProperties instance this returns null, so no lookup data source and no
			// columns are offered.
			var melraniaProperties = context?.Instance as MelraniaProperties;
			return melraniaProperties?.DataSourceGrenztextLookup as DataSourceBase;
		}
	}
}
