namespace BriveVik.Services.Licenses.Exceptions
{
    using System;

    /// <summary>
    /// Credits on the license exhausted. This typically occurs when a license has a maximum
    /// number of licenses it can activate and too many machines are using the license.
    /// </summary>
    public class LicenseCreditsExhausted : LicenseException
    {
        /// <summary>
        /// Raised when the licence has no activation credits left; the message always comes from
        /// resources.
        /// </summary>
        public LicenseCreditsExhausted()
            : base(Properties.Resources.CreditsExhausted)
        {
        }

        public LicenseCreditsExhausted(Exception innerException)
            : base(Properties.Resources.CreditsExhausted, innerException)
        {
        }
    }
}
