/*
 * Rolls the log daily under the default name and applies the registry-driven event filter.
 */
namespace BriveVik.Common.Logging
{
    public class DefaultLogFileTraceListener : LogFileTraceListener
    {
        public DefaultLogFileTraceListener()
          : base(LogFileTraceListener.DefaultLogName, LogFileTraceListener.LogFileModeEnum.Daily)
        {
            this.Filter = new DefaultLogFileTraceFilter();
        }
    }
}
