using System;
using System.IO;

namespace BriveVik.Common.IO
{
    public static class FileHelper
    {
        /// <summary>
        /// True for an existing file; false for an empty, malformed or unreachable path instead
        /// of an exception.
        /// </summary>
        public static bool Exists(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            try
            {
                return File.Exists(path);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
