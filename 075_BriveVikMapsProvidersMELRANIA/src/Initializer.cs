using System;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeEditors;
using System.Diagnostics;
namespace BriveVik.Maps.Providers.MELRANIA
{
	public static class Initializer
	{
		/// <summary>
		/// The registration runs in the static constructor, so the types are registered before
		/// it returns; a failing type name throws to the caller.
		/// </summary>
		static Initializer()
		{
			Trace.TraceInformation("BriveVik.Maps.Providers.MELRANIA.AssemblyTypeRegistration: " + BriveVik.Maps.Providers.MELRANIA.Properties.Settings.Default.Initializer);
			TypeEditorImplementations.RegisterAssembly(System.Reflection.Assembly.GetExecutingAssembly(), true);
			if (!String.IsNullOrEmpty(BriveVik.Maps.Providers.MELRANIA.Properties.Settings.Default.Initializer))
				Activator.CreateInstance(Type.GetType(BriveVik.Maps.Providers.MELRANIA.Properties.Settings.Default.Initializer, true), true);
		}
		/// <summary>
		/// Empty on purpose: calling it only forces the static constructor to run once.
		/// </summary>
		public static void Initialize()
		{
			// Do nothing
		}
	}
}
