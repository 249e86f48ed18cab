/*
 * Wraps one component as an IDataSourceProvider that always returns the same instance and does
 * nothing on release.
 */
namespace BriveVik.Data.Providers.Export
{
	using BriveVik.Common.ComponentModel;

	using System.Collections.Generic;

	public class DataSourceProvider : IDataSourceProvider
	{
		private ILTComponent m_dataSource;

		public DataSourceProvider(ILTComponent dataSource)
		{
			m_dataSource = dataSource;
		}

		public ILTComponent GetDataSource()
		{
			return m_dataSource;
		}

		public void ReleaseDataSource(ILTComponent c)
		{
		}

		/// <summary>
		/// The wrapping is lazy, so a new wrapper is created for each component every time the
		/// result is enumerated.
		/// </summary>
		public static IEnumerable<IDataSourceProvider> ToProviderEnum(IEnumerable<ILTComponent> components)
		{
			foreach (var dataSource in components)
			{
				yield return new DataSourceProvider(dataSource);
			}
		}
	}
}
