using System;

namespace BriveVik.Easymap.Publisher.Exceptions
{
    public class WorkbookNotFoundException : Exception
    {
        #region Constructor

        /// <summary>
        ///   Creates a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public WorkbookNotFoundException(string message) : base(message) { }

        /// <summary>
        ///   Creates a new exception.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Inner exception.</param>
        public WorkbookNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        #endregion Constructor
    }
}
