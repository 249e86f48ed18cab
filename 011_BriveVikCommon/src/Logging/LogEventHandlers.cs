/*
 * Delegate raised to generate an error report, carrying a GenerateErrorReportEventArgs.
 */
using BriveVik.Common.Logging;

namespace BriveVik.Common.Logging
{
    public delegate void GenerateErrorReportEventHandler(object sender, GenerateErrorReportEventArgs e);
}
