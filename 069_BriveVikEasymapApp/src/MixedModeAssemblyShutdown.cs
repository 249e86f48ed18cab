using BriveVik.Common.Logging;
using BriveVik.Projection;
using System;
using System.Diagnostics;
using System.Linq;

namespace BriveVik.Easymap.App
{
	/// <summary>
	/// Statische Methoden, um Mixed Mode Assemblies zu enladen.
	/// Die Methoden überprüfen, ob die entsprechenden Assemblies geladen sind.
	/// Bei true wird die Shutdown() Methode der jeweiligen Assemblie aufgerufen.
	/// </summary>
	internal static class MixedModeAssemblyShutdown
	{
		private const string LtGDI                              = "BriveVik.GDI.dll";
		private const string LtGDIInterop                       = "BriveVik.GDI.Interop.dll";
		private const string LtOGRWrapper                       = "BriveVik.OGRWrapper.dll";
		private const string ElleMex                         = "BriveVik.Geometry.dll";
		private const string BrinoVik                           = "BriveVik.BrinoVik.dll";
		private const string LtProjection                       = "BriveVik.Projection.dll";
		
		[System.Runtime.InteropServices.DllImport(LtGDI, EntryPoint = "ShutdownDll")]
		private static extern void _ShutdownLtGDI();

		[System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		private static extern IntPtr GetModuleHandle(string lpModuleName);

		[System.Runtime.InteropServices.DllImport(LtGDIInterop, EntryPoint = "ShutdownDll")]
		private static extern void _ShutdownLtGDIInterop();
		
		[System.Runtime.InteropServices.DllImport(LtOGRWrapper, EntryPoint = "ShutdownDll")]
		private static extern void _ShutdownLtOGRWrapper();
		
		[System.Runtime.InteropServices.DllImport(ElleMex, EntryPoint = "ShutdownDll")]
		private static extern void _ShutdownElleMex();


		[System.Runtime.InteropServices.DllImport(BrinoVik, EntryPoint = "ShutdownDll")]
		private static extern void _ShutdownBrinoVik();

	
		

		/// <summary>
		/// Enlädt alle Assemblies, von denen bekannt ist, daß sie
		/// mixed mode (Kernel32 und Interops) verwenden.
		/// -> statischer Verweis auf Kernel32 wird dabei NICHT entladen,
		/// daher muss auch der zugehörige Interop Teil (Kernel32.interop) entladen werden !
		/// 
		/// ABER Vorsicht: 
		///		alle fremden Assemblies, die auf die entladenen Assemblies verweisen, müssen
		///		VOR dem Entladen der Assemblies beendet worden sein.
		/// </summary>
		public static void ShutdownAssemblies()
		{
		
			// Forces a blocking gen-0 collection before the native libraries are shut down.
			System.GC.Collect(0, GCCollectionMode.Forced, true);
			// GetModuleHandle only reports modules that are already in the process. A library that
			// was never loaded is skipped, so the shutdown call does not load it just to unload
			// it.
			if (IsMixedModeAssemblyLoaded(LtOGRWrapper))
			{
				ShutdownLtOGRWrapper();
			}
			if (IsMixedModeAssemblyLoaded(ElleMex))
			{
				ShutdownElleMex();
			}
			if (IsMixedModeAssemblyLoaded(BrinoVik))
			{
				ShutdownBrinoVik();
			}
			// Die folgenden beiden sind NACH den anderen Methoden
			// aufzurufen !!!! 
			if (IsMixedModeAssemblyLoaded(LtGDI))
			{
				ShutdownLtGDI();
			}
			if (IsMixedModeAssemblyLoaded(LtGDIInterop))
			{
				ShutdownLtGDIInterop();
			}

			// Projection is a managed assembly, so it is found in the AppDomain's assembly list
			// rather than by module handle.
			if (IsAssemblyLoaded(LtProjection))
			{
				ShutdownLtProjection();
			}
		}

		private static bool IsMixedModeAssemblyLoaded(string filename)
		{
			// A zero handle means the module is not mapped into this process.
			IntPtr khandle = GetModuleHandle(filename);
			return khandle != IntPtr.Zero;
		}

		/// <summary>
		/// Prüft nach, ob das angegebene Managed-Assembliy geladen ist.
		/// </summary>
		/// <param name="filename">Name (Dateiname) des Assemblies</param>
		/// <returns>true: geladen, false: nich geladen</returns>
		private static bool IsAssemblyLoaded(string filename)
		{
			// Dynamic assemblies are excluded because they have no file location. The name match
			// uses EndsWith and is case-sensitive.
			return  AppDomain.CurrentDomain.GetAssemblies().Where(
				        _ass => !_ass.IsDynamic && _ass.Location.EndsWith(filename)).Any();
		}

		/// <summary>
		/// Führt eine ShutdownCompatible Methode aus.
		/// </summary>
		/// <param name="shutdownAction"></param>
		private static void ShutdownAssembly(Action shutdownAction)
		{
			// Any exception from the action is logged and swallowed, so one failing library does
			// not stop the later shutdowns.
			if(shutdownAction==null) throw new ArgumentNullException("shutdownAction");

			try
			{
				shutdownAction();
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, true);
			}
		}
		private static void ShutdownLtGDI()
		{
			Trace.TraceInformation("MixedModeAssemblyShutdown.ShutdownAssembly: BriveVik.GDI.dll");
			ShutdownAssembly(_ShutdownLtGDI);
		}
		private static void ShutdownLtGDIInterop()
		{
			Trace.TraceInformation("MixedModeAssemblyShutdown.ShutdownAssembly: BriveVik.GDI.Interop.dll");
			ShutdownAssembly(_ShutdownLtGDIInterop);
		}
		private static void ShutdownLtOGRWrapper()
		{
			Trace.TraceInformation("MixedModeAssemblyShutdown.ShutdownAssembly: BriveVik.OGRWrapper.dll");
			ShutdownAssembly(_ShutdownLtOGRWrapper);
		}
		private static void ShutdownElleMex()
		{
			Trace.TraceInformation("MixedModeAssemblyShutdown.ShutdownAssembly: BriveVik.Geometry.dll");
			ShutdownAssembly(_ShutdownElleMex);
		}
		private static void ShutdownBrinoVik()
		{
			Trace.TraceInformation("MixedModeAssemblyShutdown.ShutdownAssembly: BriveVik.BrinoVik.dll");
			ShutdownAssembly(_ShutdownBrinoVik);

		}
		private static void ShutdownLtProjection()
		{
			// Called directly, without the logging wrapper, so an exception here reaches the
			// caller.
			Proj4Resources.Cleanup();

		}
	}
}
