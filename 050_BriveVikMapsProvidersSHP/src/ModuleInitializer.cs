/*
 * The empty Run exists so that calling it triggers the static constructor. On a thread-pool
 * thread, that constructor creates an instance of the type named in the Initializer setting,
 * allowing non-public constructors, and logs and reports any failure.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace BriveVik.Maps.Providers.SHP
{
	internal static class ModuleInitializer
	{
		static ModuleInitializer()
		{ 
			ThreadPool.QueueUserWorkItem((o)=> 
			{
				try
				{
					Trace.TraceInformation("ModuleInitializer: BriveVik.Maps.Providers.SHP: " + Properties.Settings.Default.Initializer);
					if (!string.IsNullOrEmpty(Properties.Settings.Default.Initializer))
					{
						Activator.CreateInstance(
							Type.GetType(Properties.Settings.Default.Initializer,
								true),
							true);
					}
				}
				catch(Exception x)
				{
					BriveVik.Common.Logging.TraceHelper.TraceAndReportError(x);
				}
			});
		}

		public static void Run()
		{ }
	}
}
