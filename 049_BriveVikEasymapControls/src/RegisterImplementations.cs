/*
 * Hands the executing assembly, with flag true, to TypeEditorImplementations for type editor
 * registration.
 */
using System.Reflection;
using BriveVik.Common.TypeEditors;




namespace BriveVik.Easymap.Controls
{
	public static class RegisterImplementations
	{
		public static void RegisterTypeEditors()
		{
			TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);
		}


	}
}
