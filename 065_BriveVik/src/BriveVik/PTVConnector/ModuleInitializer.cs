using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

using BriveVik.Common.Logging;
using BriveVik.Common.TypeEditors;

namespace BriveVik.PTVConnector {
	/// <summary>
	/// Is only used to make the constructor of this class run when the assembly gets loaded.
	/// </summary>
	internal static class ModuleInitializer {

		/// <summary>
		/// This static initializer registers the assembly in the type editor
		/// infrastructure of the application in the background.
		/// </summary>
		static ModuleInitializer() {
			// run the registration asynchronously
			ThreadPool.QueueUserWorkItem((o) => {
				// An exception escaping a thread-pool work item terminates the process, so every
				// failure of the registration must be caught here rather than left to propagate.
				try {
					// log the initialization of the module to the output window of the debugger
					Trace.TraceInformation("ModuleInitializer: BriveVik.PTVConnector");
					// register the library in the TypeEditor infrastructure of the Application
					TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);
				} catch(Exception ex) {
					// The static constructor has already returned by now, so the host cannot see
					// this failure; reporting it here is the only signal.
					ex.TraceAndReportError();
				}
			});
		}

		// dummy method to force the runtime to initialize the static constructor
		public static void Run() { }
	}
}
