using System;

namespace BriveVik.Easymap.Publisher.Exceptions
{
    /// <summary>
    /// Carries only a message and an optional inner exception; it adds no fields, so handlers
    /// distinguish this case solely by its exception type.
    /// </summary>
    public class NoMapsAvailableException : Exception
    {
        #region Constructor

        /// <summary>
        ///   Creates a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public NoMapsAvailableException(string message) : base(message) { }

        /// <summary>
        ///   Creates a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Inner exception.</param>
        public NoMapsAvailableException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        #endregion Constructor
    }
}
