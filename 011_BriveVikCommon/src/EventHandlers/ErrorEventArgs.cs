/*
 * Carries an exception to error handlers, together with a processing choice that starts as Throw
 * unless the caller says otherwise. Handlers may change the choice; the exception stays fixed.
 */
using System;

namespace BriveVik.Common.EventHandlers
{
    public class ErrorEventArgs
    {
        #region Constructors

        public ErrorEventArgs(Exception exception, ErrorProcessingOptions initialErrorProcessing = ErrorProcessingOptions.Throw)
        {
            Exception = exception;
            ErrorProcessing = initialErrorProcessing;
        }

        #endregion

        #region Properties

        public Exception Exception { get; private set; }

        public ErrorProcessingOptions ErrorProcessing { get; set; }
        #endregion
    }
}
