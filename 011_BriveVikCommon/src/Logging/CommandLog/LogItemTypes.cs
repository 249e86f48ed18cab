using BriveVik.Common.Logging.CommandLog;

namespace BriveVik.Common.Logging.CommandLog
{
    /// <summary>
    /// Warning (0x30) also contains the 0x10 bit of Error, so bit tests for Error match warnings
    /// too.
    /// </summary>
    public enum LogItemTypes
    {
        Default,
        Error = 0x10,
        Warning = 0x30,
        Hidden = 0x400,

        // Further names the callers use for the values above.
        Information = Default,
        Ok = Default,
        Joined = Default,
        Bad = Error
    }
}
