using System;
using System.Diagnostics;

namespace BriveVik.GDI.Interop
{
	/// <summary>
	/// Debug output of the GDI interop module (creation and release of device contexts).
	/// </summary>
	public class LoggingConfig
	{
		/// <summary>
		/// Calls are compiled in only where _DEBUG is defined; then the text goes to Debug.WriteLine.
		/// </summary>
		[Conditional("_DEBUG")]
		public static void DebugWriteLine(string information)
		{
			Debug.WriteLine(information);
		}
	}
}
