using System;

namespace BriveVik.Easymap.Publisher.Args
{
    /// <summary>
    /// Both properties have public setters, so a handler can change them before later subscribers
    /// read them.
    /// </summary>
    public class UploadFailedEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        ///   Creates a new UploadFailedEventArgs.
        /// </summary>
        /// <param name="ex">Occurred Exception.</param>
        public UploadFailedEventArgs(Exception ex)
        {
            Exception = ex;
            // Set to an empty string rather than null so display code can use Message without a
            // null check.
            Message = "";
        }

        /// <summary>
        ///   Creates a new UploadFailedEventArgs.
        /// </summary>
        /// <param name="ex">Occurred Exception.</param>
        /// <param name="message">Additional helpful message.</param>
        public UploadFailedEventArgs(Exception ex, string message)
        {
            Exception = ex;
            // Stored as given; a null passed here stays null.
            Message = message;
        }

        #endregion

        #region Public properties

        #region Exception

        /// <summary>
        ///   Occurred Exception.
        /// </summary>
        public Exception Exception { get; set; }

        #endregion Exception

        #region Message

        /// <summary>
        ///   Helpful additional error message, much shorter than the potentially very long serverreturn message.
        /// </summary>
        public string Message { get; set; }

        #endregion Message

        #endregion
    }
}
