/*
 * Internal exception with a fixed "UAC Required" message that wraps the given cause.
 */
namespace BriveVik.Services.Licenses.Exceptions
{
    using System;

    internal class UACRequiredException : Exception
    {
        public UACRequiredException(Exception innerException)
            : base("UAC Required", innerException)
        {
        }
    }
}
