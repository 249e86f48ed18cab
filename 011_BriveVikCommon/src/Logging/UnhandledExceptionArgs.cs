using System;
using System.ComponentModel;

namespace BriveVik.Common.Logging
{
    /// <summary>
    /// An exception nobody caught. Handled skips the error dialog; Cancel ends the program.
    /// </summary>
    public class UnhandledExceptionArgs : CancelEventArgs
    {
        public Exception Exception { get; set; }

        public bool Handled { get; set; }
    }
}
