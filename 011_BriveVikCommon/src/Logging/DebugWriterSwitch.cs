/*
 * Per-instance debug switch whose DEBUG-only write methods consult DebugWriter.IsEnabled with
 * Enabled, so a null Enabled defers to DebugWriter.DefaultEnabled.
 */
using System.Diagnostics;

namespace BriveVik.Common.Logging
{
	public sealed class DebugWriterSwitch
	{
		/// <summary>
		/// Null means follow the global default; true or false overrides it for this instance.
		/// </summary>
		public bool? Enabled { get; set; }

		[Conditional("DEBUG")]
		public void Write(string message)
		{
			DebugWriter.IsEnabled(Enabled);
		}

		[Conditional("DEBUG")]
		public void WriteLine(string message)
		{
			DebugWriter.IsEnabled(Enabled);
		}

		[Conditional("DEBUG")]
		public void WriteLine(string message, string category)
		{
			DebugWriter.IsEnabled(Enabled);
		}

		[Conditional("DEBUG")]
		public void WriteLine(string format, params object[] args)
		{
			DebugWriter.IsEnabled(Enabled);
		}
	}
}
