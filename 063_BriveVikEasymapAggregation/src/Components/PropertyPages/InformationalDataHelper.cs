/*
 * Returns the data provider of a data source when it is an EMDataSource, and null for any other
 * source or for null input.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Maps.Providers.MELRANIA;
using System.Xml.Serialization;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
	internal static class InformationalDataHelper
	{
		public static IXmlSerializable ExtractProvider(DataSource ds)
		{
			EMDataSource s = ds as EMDataSource;
			if (s != null)
			{
				IXmlSerializable DataProvider = s.DataProvider;
				return DataProvider;
			}

			return null;
		}
	} // InformationalDataHelper
}
