using System;

namespace BriveVik.Easymap.Publisher.Exceptions
{
    public class UploadFailedException : Exception
    {
        #region Constructor

        /// <summary>
        ///   Creates a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public UploadFailedException(string message) : base(message) { }

        /// <summary>
        ///   Creates a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Inner exception.</param>
        public UploadFailedException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        #endregion Constructor
    }
}
