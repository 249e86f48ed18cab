using System;
using System.Diagnostics;
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Providers
{
	/// <summary>
	/// This class has no instance and provides static methods only. All methods in this class are for
	/// reporting error, debug and trace statements. Methods in this class do not take or return references
	/// to internal objects so there are very low chances of security issues to arise from their use.
	/// </summary>
	public static class MapProviderLogging
	{
        private static readonly DebugWriterSwitch Debug = new BriveVik.Common.Logging.DebugWriterSwitch();

		/// <summary>
		/// Writes a debug line
		/// </summary>
		[Conditional("DEBUG")]
		public static void DebugWriteLine(string info)
		{
		}

        /// <summary>
        /// Verbose text goes out at information level, as no separate verbose level is used.
        /// </summary>
        public static void TraceVerbose(string info)
        {
            Trace.TraceInformation(info);
        }
        public static void TraceInformation(string info)
        {
            Trace.TraceInformation(info);
        }

        public static void TraceWarning(string info)
        {
            Trace.TraceWarning(info);
        }

        public static void TraceError(string info)
        {
            Trace.TraceError(info);
        }

        public static void TraceError(Exception e)
        {
            // Exceptions are reported as well as traced, unlike the string overloads.
            TraceHelper.TraceAndReportError(e);
        }
	}
}
