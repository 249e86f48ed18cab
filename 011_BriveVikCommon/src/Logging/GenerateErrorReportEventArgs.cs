using System;

namespace BriveVik.Common.Logging
{
    /// <summary>
    /// Data of an error report (TraceHelper.GenerateErrorReport).
    /// </summary>
    public class GenerateErrorReportEventArgs : EventArgs
    {
        public GenerateErrorReportEventArgs(Exception exception, string versionString, string title, string exceptionText)
        {
            Exception = exception;
            VersionString = versionString;
            Title = title;
            ExceptionText = exceptionText;
        }

        public Exception Exception { get; private set; }

        /// <summary>
        /// Program name and version.
        /// </summary>
        public string VersionString { get; private set; }

        /// <summary>
        /// Short text for the user.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// The full report (environment, exception chain, stacks).
        /// </summary>
        public string ExceptionText { get; private set; }
    }
}
