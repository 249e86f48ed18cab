/*
 * Delegate for unhandled-exception notifications, carrying the sender and an
 * UnhandledExceptionArgs.
 */
using BriveVik.Common.Logging;

namespace BriveVik.Common.Logging
{
    public delegate void UnhandledExceptionHandler(object sender, UnhandledExceptionArgs e);
}
