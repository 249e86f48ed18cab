namespace BriveVik.Services.Licenses.Exceptions
{
    using System;

    /// <summary>
    /// Exception occurring when a license could not be checked out.
    /// </summary>
    public class LicenseCheckoutException : LicenseException
    {
        /// <summary>
        /// Thrown when a floating license was checked out and all available seats are in use.
        /// </summary>
        /// <param name="numLicenses">Number of available licenses on the license server</param>
        /// <param name="numUsed">Number of licenses already used</param>
        /// <param name="usernames">Users that have already checked out a license</param>
        internal LicenseCheckoutException(int numLicenses, int numUsed, string[] usernames)
            : base(string.Format(Properties.Resources.ErrLicenseCheckout, numLicenses, numUsed))
        {
            // The count values are only set here and in the next constructor; the message-only
            // constructor leaves them at zero.
            LicensesUsed = numUsed;
            LicensesAvaliable = numLicenses;
            // Usernames stays null when either of the other constructors is used.
            Usernames = usernames;
        }

        /// <summary>
        /// Thrown when a floating license was checked out and all available seats are in use.
        /// </summary>
        /// <param name="numLicenses">Number of available licenses on the license server</param>
        /// <param name="numUsed">Number of licenses already used</param>
        /// <param name="innerException">Inner exception with details</param>
        internal LicenseCheckoutException(int numLicenses, int numUsed, Exception innerException)
            : base(string.Format(Properties.Resources.ErrLicenseCheckout, numLicenses, numUsed), innerException)
        {
            // Usernames is not set here and stays null.
            LicensesUsed = numUsed;
            LicensesAvaliable = numLicenses;
        }

        /// <summary>
        /// Thrown when checking out a floating license failed due to a communication issue with the license server.
        /// </summary>
        /// <param name="message">The error message</param>
        /// <param name="innerException">Inner exception with more information</param>
        internal LicenseCheckoutException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Gets the number of licenses that were used at the time the license could not be checked out or created
        /// </summary>
        public int LicensesUsed { get; set; }

        /// <summary>
        /// Gets the total number of licenses that were available at the time the license could not be checked out or created
        /// </summary>
        public int LicensesAvaliable { get; set; }

        /// <summary>
        /// Gets the list of users that have already checked out a license (could be empty or null depending on the server)
        /// </summary>
        public string[] Usernames { get; set; }

        /// <summary>
        /// Indicates whether the exception was thrown because the floating license could not be update due to an error occurring on the server
        /// </summary>
        public bool IsCommunicationException { get; set; }

        /// <summary>
        /// Gets reason the checkout failed
        /// </summary>
        public string ReasonPhrase { get; set; }
    }
}
