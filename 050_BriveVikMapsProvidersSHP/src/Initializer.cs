using System;
using System.Diagnostics;
using BriveVik.Common.Registry;
using BriveVik.Common.TypeEditors;
using BriveVik.OGRWrapper;
using BriveVik.Maps.Providers.SHP.Properties;
using BriveVik.Projection;
using System.Threading;
using System.Reflection;
using _ProvidersAssemblyProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;

namespace BriveVik.Maps.Providers.SHP
{
	/// <summary>
	/// Enthält Methoden zum Initialisieren der Schnittstelle.
	/// </summary>
	public static class Initializer
	{
		/// <summary>
		/// With delayed initialization allowed, registration runs on a thread pool thread and may
		/// still be running after this constructor returns. Otherwise it finishes first.
		/// </summary>
		static Initializer()
		{
			if(Settings.Default.AllowDelayedInitialization)
				ThreadPool.QueueUserWorkItem(Initialize);
			else
				Initialize(null);
		}

		private static void Initialize(object? o)
		{
			Trace.TraceInformation("BriveVik.Maps.Providers.Shp.AssemblyTypeRegistration: " + Settings.Default.Initializer);

			TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);

			// The configured type is loaded with throwOnError, so a wrong name throws. Non-public
			// constructors are allowed.
			if (!string.IsNullOrEmpty(Settings.Default.Initializer))
			{
				// kann mit projektabhängigen Diensten initialisieren
				Activator.CreateInstance(
					Type.GetType(Settings.Default.Initializer, true)!, true
				);
			}
		}

		/// <summary>
		/// Nahezu jede andere Methode kann nur ausgeführt werden, wenn vorher diese Methode ausgeführt wurde.
		/// Sie führt alle benötigten Initialisierungen zur Nutzung des Datenprovider durch.
		/// </summary>
		public static void Initialize()
		{
			Configuration.ConvertAllNumericTypesToDouble =
				_ProvidersAssemblyProperties.ConvertAllNumericTypesToDouble;

			Projection.Projection.InitResourceFiles();

			// http retry 
			string original1 = Configuration.GetGdalOption("GDAL_HTTP_RETRY_DELAY")!;
			string original2 = Configuration.GetGdalOption("GDAL_HTTP_MAX_RETRY")!;
			// GDAL takes the delay in whole seconds. 1500 ms becomes 2 and 400 ms becomes 0, and
			// 2500 ms also becomes 2 because Math.Round rounds halves to even.
			Configuration.SetGdalOption("GDAL_HTTP_RETRY_DELAY",
				((int)Math.Round(_ProvidersAssemblyProperties.HttpRetryDelayMillis / 1000.0)).ToString()
			);
			string delay = Configuration.GetGdalOption("GDAL_HTTP_RETRY_DELAY")!;
			Configuration.SetGdalOption("GDAL_HTTP_MAX_RETRY",
				_ProvidersAssemblyProperties.HttpMaxRetries.ToString()
			);
			string tries = Configuration.GetGdalOption("GDAL_HTTP_MAX_RETRY")!;
		}
	}
}
