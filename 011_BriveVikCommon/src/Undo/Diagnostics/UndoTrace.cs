/*
 * Routes undo diagnostics through a TraceSwitch named "UndoTrace" that starts at Warning unless
 * configuration sets another level, so by default errors and warnings are written and information
 * messages are suppressed.
 */
using System.Diagnostics;

namespace BriveVik.Common.Undo.Diagnostics
{
    public static class UndoTrace
    {
        private static TraceSwitch UndoTraceSwitch;

        static UndoTrace()
        {
            UndoTraceSwitch = new TraceSwitch("UndoTrace",
                "Steuert Meldungen zu Undos",
                 TraceLevel.Warning.ToString());

        }

        public static void TraceError(string s)
        {
            // Each method checks the switch level before writing, so a suppressed message costs
            // only this check.
            if (UndoTraceSwitch.TraceError)
                Trace.TraceError(s);
        }
        public static void TraceWarning(string s)
        {
            if (UndoTraceSwitch.TraceWarning)
                Trace.TraceWarning(s);
        }
        public static void TraceInformation(string s)
        {
            if (UndoTraceSwitch.TraceInfo)
                Trace.TraceInformation(s);
        }
    }
}
