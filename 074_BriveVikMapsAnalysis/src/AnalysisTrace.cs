/*
 * Sends analysis diagnostics to System.Diagnostics.Trace and the shared TraceHelper; defining
 * TRACE here keeps this file's Trace calls compiled in whatever build configuration is used.
 */
#define TRACE

using BriveVik.Common.Logging;
using System;
using System.Diagnostics;

namespace BriveVik.Maps.Analysis
{
    /// <summary>
    /// Ausgaben der Analysen in das Trace
    /// </summary>
    internal class AnalysisTrace
    {
        /// <summary>
        /// The body is empty, and the Conditional attribute removes calls from callers compiled
        /// without DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public static void DebugWriteLine(string info)
        {
        }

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
            TraceHelper.Assert(false, info, false);
            Trace.TraceWarning(info);
        }

        /// <summary>
        /// Wraps the text in an InvalidOperationException so that it takes the same error reporting
        /// path as real exceptions.
        /// </summary>
        public static void TraceError(string info)
        {
            TraceHelper.TraceAndReportError(new InvalidOperationException(info), true, true);
        }

        public static void TraceError(Exception e)
        {
            TraceHelper.TraceAndReportError(e, true, true);
        }

        private static readonly DebugWriterSwitch Debug = new DebugWriterSwitch();
    }
}
