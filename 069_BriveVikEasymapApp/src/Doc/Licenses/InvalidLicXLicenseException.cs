using System;

namespace BriveVik.Easymap.App.Doc.Licenses
{
    /// <summary>
    /// Es ist keine gültige Lizenz (LicX) für das Programm oder Dokument vorhanden.
    /// </summary>
    public class InvalidLicXLicenseException : Exception
    {
        public InvalidLicXLicenseException()
        {
        }

        public InvalidLicXLicenseException(string message)
            : base(message)
        {
        }

        public InvalidLicXLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
