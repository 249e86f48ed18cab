using System.Reflection;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;

namespace BriveVik.Maps.Layout.Winforms
{
	internal class Initializer
	{
		static Initializer()
		{
			// Registrieren. Wird immer statisch gemacht, so dass Designer auch z.B. LineWidth fintet.
			TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);
		}

		/// <summary>
		/// Calling this only forces the static constructor to run.
		/// </summary>
		public void Initialize()
		{
		}
	}
}
