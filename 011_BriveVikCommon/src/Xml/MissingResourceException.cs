/*
 * An exception type that has the three usual constructors and adds no members.
 */
using System;

namespace BriveVik.Common.Xml
{
    public class MissingResourceException : Exception
    {
        public MissingResourceException()
            : base()
        {
        }

        public MissingResourceException(String message)
            : base(message)
        {
        }

        public MissingResourceException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
