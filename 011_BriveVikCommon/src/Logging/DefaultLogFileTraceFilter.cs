/*
 * Decides which trace events reach the default log file, using one process-wide switch shared by
 * every filter instance, whose level comes from the registry setting when it can be read.
 */
using System.Diagnostics;
using BriveVik.Common.Registry;

namespace BriveVik.Common.Logging
{
    public class DefaultLogFileTraceFilter : TraceFilter
    {
        private static TraceSwitch m_TraceLevel;

        static DefaultLogFileTraceFilter()
        {
            // The switch is created first so it still has a usable level if reading the registry
            // throws; that failure is ignored.
            m_TraceLevel = new TraceSwitch("TraceLevel", "TraceLevel");
            try
            {
                m_TraceLevel.Level = Registry.Registry.DefaultTraceLevel.Value;
            }
            catch
            {
            }
        }

        public static TraceSwitch TraceLevel => m_TraceLevel;

        public override bool ShouldTrace(
          TraceEventCache cache,
          string source,
          TraceEventType eventType,
          int id,
          string formatOrMessage,
          object[] args,
          object data1,
          object[] data)
        {
            if (m_TraceLevel.TraceVerbose)
                return true;
            // TraceSwitch levels are cumulative, so an Info switch also passes the Warning and
            // Error checks below.
            if (m_TraceLevel.TraceInfo && (eventType & TraceEventType.Information) == TraceEventType.Information)
                return true;
            if (m_TraceLevel.TraceWarning && (eventType & TraceEventType.Warning) == TraceEventType.Warning)
                return true;
            if (m_TraceLevel.TraceError)
            {
                if ((eventType & TraceEventType.Error) == TraceEventType.Error)
                    return true;
                if ((eventType & TraceEventType.Critical) == TraceEventType.Critical)
                    return true;
            }
            // Example: switch at Warning, event Information (8): 8 & 4 is 0, 8 & 2 is 0 and 8 & 1
            // is 0, so it is dropped.
            return false;
        }
    }
}
