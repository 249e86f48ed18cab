using System;

namespace BriveVik.Easymap.App.Doc.Licenses
{
    /// <summary>
    /// Ein Laufzeit-Lizenzschlüssel ist ungültig.
    /// </summary>
    public class InvalidRuntimeLicenseException : Exception
    {
        public InvalidRuntimeLicenseException(string message)
            : base(message)
        {
        }
    }
}
