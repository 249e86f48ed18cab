namespace BriveVik.Services.Licenses.Exceptions
{
    using System;

    /// <summary>
    /// An exception thrown by the API because the license is not valid or does not exist in the database.
    /// </summary>
    public class LicenseNotValidException : LicenseException
    {
        /// <summary>
        /// Initializes a new instance of the LicenseNotValidException class.
        /// </summary>
        public LicenseNotValidException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the LicenseNotValidException class, taking the error message as a parameter.
        /// </summary>
        /// <param name="message"></param>
        public LicenseNotValidException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LicenseNotValidException class, taking the inner exception as a parameter.
        /// </summary>
        /// <param name="innerException"></param>
        public LicenseNotValidException(Exception innerException)
            : base(innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LicenseNotValidException class, taking a message and the inner exception as parameters.
        /// </summary>
        /// <param name="message">The custom message for the exception</param>
        /// <param name="innerException">The inner exception returned by the license API</param>
        public LicenseNotValidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
