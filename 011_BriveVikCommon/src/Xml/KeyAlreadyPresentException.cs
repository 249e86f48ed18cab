/*
 * Plain exception type with a default constructor and a message constructor, and no extra data.
 */
using System;

namespace BriveVik.Common.Xml
{
    public class KeyAlreadyPresentException : Exception
    {
        public KeyAlreadyPresentException()
            : base()
        { }

        public KeyAlreadyPresentException(string message)
            : base(message)
        { }
    }
}
