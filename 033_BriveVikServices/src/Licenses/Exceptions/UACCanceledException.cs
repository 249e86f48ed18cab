/*
 * Internal exception that only wraps a message and an inner exception supplied by the caller.
 */
namespace BriveVik.Services.Licenses.Exceptions
{
    using System;

    internal class UACCanceledException : Exception
    {
        public UACCanceledException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
