/*
 * Exception type for a missing feature license; its three standard constructors pass the message
 * and inner exception to Exception.
 */
using System;
namespace BriveVik.Easymap.App.Document.Licenses
{
    public class MissingFeatureLicenseException : Exception
    {
        public MissingFeatureLicenseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public MissingFeatureLicenseException(string message) : base(message)
        {
        }

        public MissingFeatureLicenseException()
        {
        }
    }
}
