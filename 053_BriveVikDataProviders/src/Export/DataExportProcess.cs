/*
 * Runs an export by passing each data source from a set of providers to one export provider while
 * advancing a progress reporter. DoExport requires the providers, the export provider and the
 * reporter to be set. It hands the reporter and service provider to the export provider when that
 * provider accepts them. It then calls StartExport, DoExport once per source, and EndExport. Each
 * source is released back to its provider after its export, even when that export throws.
 */
namespace BriveVik.Data.Providers.Export
{
	using BriveVik.Common.ComponentModel;
	using BriveVik.Common.Interfaces;
	using BriveVik.Data.Providers.Properties;
 
   using System;
   using System.Collections;
   using System.Collections.Generic;
	using System.Linq;

	public class DataExportProcess : IProgressReporterProperty
	{
      public DataExportProcess()
      {
      }
   

      public IEnumerable<IDataSourceProvider> DataSourceProviders
      {
			get;set;
		}

		public IDataExportProvider DataExportProvider
      {
			get;set;
      }

		public ProgressReporter ProgressReporter
		{
			get;
			set;
		}

		public IServiceProvider ServiceProvider
		{
			get;
			set;
		}

      public void DoExport()
      {
			if (DataSourceProviders == null)
				throw new ArgumentNullException("140419062012: DataSources==null");
			if (DataExportProvider == null)
				throw new ArgumentNullException("140519062012: DataExportProvider==null");
			if (this.ProgressReporter == null)
				throw new ArgumentNullException("124126092012: ProgressReporter==null");


			// Count() enumerates the providers once here, and the loop enumerates them again.
			// Steps is one per source plus a saving step, so three sources give four steps.
			int max =DataSourceProviders.Count();
			ProgressReporter.Steps = max + 1;

			try
			{ 

 
				if (DataExportProvider is IProgressReporterProperty)
					((IProgressReporterProperty)DataExportProvider).ProgressReporter = ProgressReporter;

				if (DataExportProvider is IServiceProviderSite)
					((IServiceProviderSite)DataExportProvider).ServiceProvider = ServiceProvider;
				
				DataExportProvider.StartExport();

				foreach (var provider in DataSourceProviders)
				{
					// The source is fetched outside the try, so if GetDataSource throws there is
					// nothing to release.
					var c = provider.GetDataSource();
					try
					{
						ProgressReporter.IncrementCurrentStep(c.Caption);
						DataExportProvider.DoExport(c);
					}
					finally
					{
						provider.ReleaseDataSource(c);
					}
				}
				ProgressReporter.IncrementCurrentStep(Resources.ExportSaving);
				DataExportProvider.EndExport();
			}
			finally
			{ 
				// Runs whether the export finishes or throws, with no caption.
				ProgressReporter.IncrementCurrentStep(null);
			}
      }
	}
}
