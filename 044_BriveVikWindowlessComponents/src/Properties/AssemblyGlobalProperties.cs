/*
 * Creates one instance of the type named by the Initializer setting, when that setting holds a
 * name. GetType is called with throwOnError true, so an unknown name throws. The empty Initialize
 * only forces this static constructor to run.
 */
using System;

namespace BriveVik.WindowlessComponents.Properties
{
    public static class AssemblyGlobalProperties
    {
		static AssemblyGlobalProperties() {
			String initializer= Settings.Default.Initializer;
			if ( !String.IsNullOrEmpty( initializer ) ) {
				Type type= Type.GetType( initializer, true );
				Activator.CreateInstance(type, true);
			}
		}

		internal static void Initialize() {
			// statischen Konstruktor aufrufen
		}
    }
}
