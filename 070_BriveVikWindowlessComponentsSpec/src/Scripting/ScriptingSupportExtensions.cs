using System;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.WindowlessComponents.Special.Scripting
{
	public static class ScriptingSupportExtensions
	{
		/// <summary>
		/// Die Funktion <paramref name="factoryFunction"/> ist für die Rückgabe eines <see cref="IScriptingContext"/> für das aktuelle ScriptingModel zuständig
		/// </summary>
		public static void SetDefaultContextProvider(this IScriptingContextProviderProperty scriptingSupport, Func<IScriptingContext> factoryFunction)
		{
			if (scriptingSupport == null)
			{
				throw new ArgumentNullException();
			}
			// A null factory clears the provider rather than throwing.
			if (factoryFunction == null)
			{
				scriptingSupport.ScriptingContextProvider = null;
			}
			else
			{
				scriptingSupport.ScriptingContextProvider = new DefaultScriptingContextProvider(factoryFunction);
			}
		}
	}
}
