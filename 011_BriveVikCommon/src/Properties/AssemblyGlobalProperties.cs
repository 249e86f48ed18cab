/*
 * Instantiates the type named by the Initializer setting once, when this class is first used.
 */
namespace BriveVik.Common.Properties
{
	public static class AssemblyGlobalProperties
	{
		static AssemblyGlobalProperties()
		{
			if (!string.IsNullOrEmpty(Settings.Default.Initializer))
			{
				// An unknown type name throws; non-public constructors are allowed.
				System.Activator.CreateInstance(System.Type.GetType(Settings.Default.Initializer, true), true);
			}
		}
		/// <summary>
		/// Löst die statische Initialisierung aus
		/// </summary>
		public static void Initialize()
		{
		}
	}
}
