/*
 * The static constructor queues a thread-pool work item that registers this assembly's type
 * editors and logs and reports any exception instead of letting it escape. Initialize() has an
 * empty body, so calling it only forces that constructor to run once.
 */
using System;
using BriveVik.Common.TypeEditors;
using System.Reflection;
using BriveVik.Common.PropertyGrid;
using BriveVik.PTVConnector.Structs;
using BriveVik.Common.TypeConverter;

namespace BriveVik.PTVConnector
{
	internal static class Initializer
	{
		static Initializer()
		{
			System.Threading.ThreadPool.QueueUserWorkItem(o =>
			{
				try
				{
					System.Diagnostics.Trace.TraceInformation("ModuleInitializer: BriveVik.PTVConnector");
					TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);
				}
				catch (Exception ex)
				{
					BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex);
				}
			});
		}

		/// <summary>
		/// Callers invoke this no-op only to trigger the static constructor; the registration then
		/// finishes asynchronously, possibly after this call returns.
		/// </summary>
		public static void Initialize() { }
	}
}
