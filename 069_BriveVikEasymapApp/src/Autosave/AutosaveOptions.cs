using System;

namespace BriveVik.Easymap.App.Autosave
{
    /// <summary>
    /// Autosave-Zustand eines Dokuments.
    /// </summary>
    internal sealed class AutosaveOptions
    {
        /// <summary>
        /// Zeitpunkt der letzten automatischen Sicherung (beim Erzeugen: jetzt).
        /// </summary>
        public DateTime LastAutosave { get; set; }

        /// <summary>
        /// Das Dokument wurde seit der letzten automatischen Sicherung geändert.
        /// </summary>
        public bool AutosaveModified { get; set; }

        /// <summary>
        /// Das letzte Speichern durch den Anwender ist gelungen.
        /// </summary>
        public bool LastDocumentSaveSuccessful { get; set; }
    }
}
