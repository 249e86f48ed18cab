using BriveVik.Easymap.App.Doc;
using System;

namespace BriveVik.Easymap.DMPReader
{
    /// <summary>
    /// Thrown when a DMP file can't be read or does not contain the expected data.
    /// </summary>
    public class InvalidDmpExcpetion : DocumentNotValidException
    {
        /// <summary>
        /// Because this derives from DocumentNotValidException, handlers for that base type also
        /// catch failures reading DMP files.
        /// </summary>
        public InvalidDmpExcpetion(string s) : base(s) { }
        public InvalidDmpExcpetion(string s, Exception innerException) : base(s, innerException) { }
    }
}
