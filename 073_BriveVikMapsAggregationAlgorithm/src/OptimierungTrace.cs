/*
 * Filters the optimization trace messages through one shared TraceSwitch before they reach
 * System.Diagnostics.Trace, so callers pass every message and the switch level decides what is
 * written.
 */
using System.Diagnostics;
using BriveVik.Common;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public static class OptimierungTrace
    {
        static TraceSwitch OptimierungTraceSwitch = new TraceSwitch("OptimierungTrace", "Steuert Meldungen während der Optimierung");
        
        /// <summary>
        /// Runs after the field initializer and overwrites any level the switch read from
        /// configuration: Warning with debug features on, Error otherwise, so information messages
        /// never pass.
        /// </summary>
        static OptimierungTrace()
        {
            if (GlobalConfig.DebugFeatures)
                OptimierungTraceSwitch.Level = TraceLevel.Warning;
            else
                OptimierungTraceSwitch.Level = TraceLevel.Error;
        }

        public static void TraceError(string s)
        {
            if (OptimierungTraceSwitch.TraceError)
                Trace.TraceError(s);
        }

        public static void TraceWarning(string s)
        {
            if (OptimierungTraceSwitch.TraceWarning)
                Trace.TraceWarning(s);
        }

        /// <summary>
        /// Lets callers check the level before building an information message.
        /// </summary>
        public static bool DoTraceInformation => OptimierungTraceSwitch.TraceInfo;

        public static void TraceInformation(string s)
        {
            if (DoTraceInformation)
                Trace.TraceInformation(s);
        }

    }
}
