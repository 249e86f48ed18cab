/*
 * An exception type for invalid OData, whose parameterless and inner-exception constructors use
 * the fixed message "Invalid OData".
 */
using System;

namespace BriveVik.Data.Providers.OData.OData
{
    class InvalidODataException : Exception
    {
        /// <summary>
        /// The cast picks the Exception overload, since a bare null would be ambiguous with the
        /// string one.
        /// </summary>
        public InvalidODataException() : this((Exception)null)
        {
        }

        public InvalidODataException(Exception innerException) : base("Invalid OData", innerException)
        {
        }

        public InvalidODataException(String message) : base(message)
        {
        }

        public InvalidODataException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
