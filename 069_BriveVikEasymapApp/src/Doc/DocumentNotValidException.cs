using System;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Die Datei ist keine lesbare Kartenmappe (fremdes Format oder eine neuere, nicht kompatible
    /// Dokumentversion). Wird beim Laden unverändert weitergereicht.
    /// </summary>
    public class DocumentNotValidException : Exception
    {
        public DocumentNotValidException(string message)
            : base(message)
        {
        }

        public DocumentNotValidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
