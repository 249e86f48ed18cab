/*
 * Exception that FeatureLicenses.AddLicense throws when a license is not valid or fails its
 * company check; it has only the standard constructors.
 */
using System;
namespace BriveVik.Easymap.App.Document.Licenses
{
    public class InvalidFeatureLicenseException : Exception
    {
        public InvalidFeatureLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
        public InvalidFeatureLicenseException(string message)
            : base(message)
        {

        }
        public InvalidFeatureLicenseException()
            : base()
        {

        }
    }
}
