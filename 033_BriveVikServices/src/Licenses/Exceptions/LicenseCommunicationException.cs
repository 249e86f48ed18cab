namespace BriveVik.Services.Licenses.Exceptions
{
    using System;

    /// <summary>
    /// Raised when the licence server cannot be reached or answers with an error.
    /// </summary>
    public class LicenseCommunicationException : LicenseException
    {
        internal LicenseCommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LicenseCommunicationException class with a system error message.
        /// </summary>
        public LicenseCommunicationException(Exception innerException)
            : this(Properties.Resources.ErrLicenseCheckoutCom, innerException)
        {
        }

        /// <summary>
        /// Never set by these constructors; the caller fills it in after construction.
        /// </summary>
        public string ReasonPhrase { get; set; }
    }
}
