/*
 * Base class for the license errors; every constructor is internal, so code outside this assembly
 * can catch it but cannot create it or derive from it.
 */
namespace BriveVik.Services.Licenses.Exceptions
{
    using System;
    using Properties;

    /// <summary>
    /// Exception occurring when a license is being used.
    /// </summary>
    public class LicenseException : Exception
    {
        /// <summary>
        /// Both the parameterless form and the inner-exception form fall back to the shared
        /// invalid-license message resource.
        /// </summary>
        internal LicenseException()
            : this(Resources.ErrLicenseInvalid)
        {
        }

        internal LicenseException(string message)
            : base(message)
        {
        }

        internal LicenseException(Exception innerException)
            : base(Resources.ErrLicenseInvalid, innerException)
        {
        }

        internal LicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
