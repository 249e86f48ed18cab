using System;

namespace BriveVik.Easymap.Publisher.Exceptions
{
    /// <summary>
    /// Carries only a message and an optional inner exception; it adds no data of its own, so
    /// callers tell failures apart by type.
    /// </summary>
    public class InvalidCustomerException : Exception
    {
        #region Constructor
        /// <summary>
        ///   Creates a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public InvalidCustomerException(string message) : base(message) { }

        /// <summary>
        ///   Creates a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Inner exception.</param>
        public InvalidCustomerException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
        #endregion Constructor
    }
}
