namespace BriveVik.Services.Licenses.Exceptions
{
    using System;

    /// <summary>
    /// Exception occurring when a license has expired.
    /// </summary>
    public class LicenseTimedOutException : LicenseException
    {
        /// <summary>
        /// Initializes a new instance of the LicenseTimedOutException class with a system error message.
        /// </summary>
        public LicenseTimedOutException(DateTime validUntil)
            : base(string.Format(Properties.Resources.ErrLicenseTimeout, validUntil))
        {
        }
    }
}
