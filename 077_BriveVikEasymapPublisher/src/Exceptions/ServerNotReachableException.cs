using System;

namespace BriveVik.Easymap.Publisher.Exceptions
{
    /// <summary>
    /// Has only the constructor with an inner exception, so it is always created wrapping the
    /// underlying failure.
    /// </summary>
    public class ServerNotReachableException : Exception
    {
        #region Constructor

        /// <summary>
        ///   Creates a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Inner exception.</param>
        public ServerNotReachableException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        #endregion Constructor
    }
}
