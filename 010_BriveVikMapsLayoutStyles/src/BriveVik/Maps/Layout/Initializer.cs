using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using BriveVik.Maps.Layout.Properties;
using BriveVik.Common.TypeEditors;

namespace BriveVik.Maps.Layout
{
	/// <summary>
	/// Calling the empty Initialize method triggers the static constructor, which does the
	/// registration work once per app domain.
	/// </summary>
	static class Initializer
	{
		static Initializer()
		{
			// Registration runs on the calling thread, so it is complete before Initialize
			// returns and exceptions reach the caller as a TypeInitializationException.
			WaitCallback register = _ =>
			{
				Trace.TraceInformation("BriveVik.Maps.Layout.AssemblyTypeRegistration: " + Settings.Default.Initializer);
				TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);

				if (!string.IsNullOrEmpty(Settings.Default.Initializer))
				{
					// Type.GetType with throwOnError true fails on an unresolvable name; the true
					// argument also permits a non-public constructor.
					Activator.CreateInstance(Type.GetType(Settings.Default.Initializer, true), true);
				}
			};
			register(null);
		}

		public static void Initialize()
		{}

	}
}
