using System;
using System.IO;
using System.Reflection;

namespace BriveVik.Drawing.Properties
{
	/// <summary>
	/// Finds the back-end type named in the settings by its assembly-qualified name. The settings
	/// name the assembly each back end shipped in (e.g. BriveVik.Drawing.Winforms); when the program
	/// is built as one assembly, no such assembly exists and the type is taken from the assembly
	/// that holds this class.
	/// </summary>
	internal static class SettingsTypeLookup
	{
		public static Type GetType(string assemblyQualifiedName)
		{
			return Type.GetType(assemblyQualifiedName, ResolveAssembly, null, true);
		}

		private static Assembly ResolveAssembly(AssemblyName name)
		{
			try
			{
				return Assembly.Load(name);
			}
			catch (FileNotFoundException)
			{
				return typeof(SettingsTypeLookup).Assembly;
			}
		}
	}
}
