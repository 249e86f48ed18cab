using System;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	/// <summary>
	/// Passed to <see cref="LegendComponent.ScriptingContextCreating"/>: a handler may replace
	/// <see cref="ScriptingContext"/> by a context of the same type with more content.
	/// </summary>
	public class ScriptingContextCreatingEventArgs : EventArgs
	{
		public ScriptingContextCreatingEventArgs(IScriptingContext scriptingContext)
		{
			ScriptingContext = scriptingContext;
		}

		public IScriptingContext ScriptingContext { get; set; }
	}
}
