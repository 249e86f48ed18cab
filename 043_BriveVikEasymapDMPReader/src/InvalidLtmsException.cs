/*
 * Defines an exception with a message and optional cause; unlike InvalidDmpExcpetion, it isn't a
 * DocumentNotValidException.
 */
using System;

namespace BriveVik.Easymap.DMPReader
{
    public class InvalidLtmsException: Exception
    {
        public InvalidLtmsException(string s) : base(s) { }
        public InvalidLtmsException(string s, Exception innerException) : base(s, innerException) { }
    }
}
