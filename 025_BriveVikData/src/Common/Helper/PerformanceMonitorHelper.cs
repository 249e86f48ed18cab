using System;
using BriveVik.Common.Logging;

namespace BriveVik.Data.Common.Helper
{
	public static class PerformanceMonitorHelper
	{
		/// <summary>
		/// Gets the performance monitor of the given data source if possible.
		/// </summary>
		/// <param name="dataSource">Source of the monitor request.</param>
		/// <returns>Monitor or <c>null</c>.</returns>
		public static IPerformanceMonitor GetPerformanceMonitor(object dataSource)
		{
			if (dataSource == null)
				return null;

			var mon = dataSource as IPerformanceMonitorSource;
			if (mon != null)
				return mon.GetPerformanceMonitor();

			var ds = dataSource.ToDataSource();
			if (ds != null)
			{
				foreach (var innerDatasource in ds.InnerDataSources)
				{
					var innerMon = GetPerformanceMonitor(innerDatasource);
					if (innerMon != null)
						return innerMon;
				}
			}

			return null;
		}
	}
}
