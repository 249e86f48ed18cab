/*
 * Log file listener that always writes to the default log name and filters through
 * EMLogFileTraceFilter.
 */
using Easymap;
using BriveVik.Common.Logging;

namespace Easymap
{
    public class EMLogFileTraceListener : BriveVik.Common.Logging.LogFileTraceListener
    {
        public EMLogFileTraceListener()
            : base(LogFileTraceListener.DefaultLogName, LogFileModeEnum.WriteAlways)
        {
            Filter = new EMLogFileTraceFilter();
        }
    }
}
