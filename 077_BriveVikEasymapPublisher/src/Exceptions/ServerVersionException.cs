using System;

namespace BriveVik.Easymap.Publisher.Exceptions
{
    /// <summary>
    /// Has only a message constructor; it never wraps an inner exception.
    /// </summary>
    public class ServerVersionException : Exception
    {
        #region Constructor

        /// <summary>
        ///   Creates a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public ServerVersionException(string message) : base(message) { }

        #endregion Constructor
    }
}
