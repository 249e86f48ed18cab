/*
 * Holds the global default for debug output; the write methods apply only to DEBUG builds and have
 * empty bodies.
 */
using System;
using System.Diagnostics;

namespace BriveVik.Common.Logging
{
	public static class DebugWriter
	{
		static DebugWriter()
		{
			// Runs after the true initializer, so the default follows the trace switch: true only
			// at Info level or above.
			DefaultEnabled = TraceHelper.TraceSwitch.Level >= TraceLevel.Info;
		}

		public static bool DefaultEnabled { get; set; } = true;

		public static bool IsEnabled(bool? enabled)
		{
			return enabled ?? DefaultEnabled;
		}

		[Conditional("DEBUG")]
		public static void WriteLine(string message)
		{
		}

		[Conditional("DEBUG")]
		public static void WriteLine(string message, string category)
		{
		}

		[Conditional("DEBUG")]
		public static void WriteLine(string format, params Object[] args)
		{
		}
	}
}
