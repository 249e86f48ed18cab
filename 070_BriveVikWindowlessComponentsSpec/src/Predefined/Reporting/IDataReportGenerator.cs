namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	/// <summary>
	/// A report generator that also delivers, for each page, the data source filtered to the
	/// element of that page.
	/// </summary>
	public interface IDataReportGenerator
	{
		IMapBasedReportWithData Report { get; set; }

		int DataSourceCount { get; }

		object GetDataSource(int i);

		void ReleaseDataSource(object ds);
	}
}
