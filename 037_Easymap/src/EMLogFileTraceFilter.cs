/*
 * Decides which trace events reach the log by comparing each event type with one process-wide
 * TraceSwitch. The switch level is read from the registry once, in the static constructor. Both
 * the log file listener and the debug listener use this filter.
 */
using System.Diagnostics;
using BriveVik.Common.Registry;
namespace Easymap
    {
    public class EMLogFileTraceFilter : TraceFilter
        {
        private static TraceSwitch m_TraceLevel;
        /// <summary>
        /// If reading the registry level fails, the switch keeps the level it got when it was
        /// created.
        /// </summary>
        static EMLogFileTraceFilter()
            {
            m_TraceLevel = new TraceSwitch("TraceLevel", "TraceLevel");
            try
                {
                m_TraceLevel.Level = Registry.DefaultTraceLevel.Value;
                }
            catch
                { }
            }
        public static TraceSwitch EMTraceLevel
            {
            get
                {
                return m_TraceLevel;
                }
            }
        /// <summary>
        /// Example: at level Warning, warnings, errors and critical events pass, while information
        /// is dropped; at Verbose everything passes.
        /// </summary>
        public override bool ShouldTrace(TraceEventCache cache, string source, TraceEventType eventType, int id, string formatOrMessage, object[] args, object data1, object[] data)
            {
            if (m_TraceLevel.TraceVerbose)
                return true;
            if (m_TraceLevel.TraceInfo && (eventType & TraceEventType.Information) == TraceEventType.Information)
                return true;
            if (m_TraceLevel.TraceWarning && (eventType & TraceEventType.Warning) == TraceEventType.Warning)
                return true;
            if (m_TraceLevel.TraceError)
                {
                if ((eventType & TraceEventType.Error) == TraceEventType.Error || (eventType & TraceEventType.Critical) == TraceEventType.Critical)
                    return true;
                }
            return false;
            }
        }
    }
