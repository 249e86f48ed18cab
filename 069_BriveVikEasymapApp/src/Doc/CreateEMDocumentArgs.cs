using System;
using System.Collections.Generic;
using System.IO;
using BriveVik.Easymap.App.Doc.Licenses;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Argumente zum Erzeugen oder Laden eines Dokuments.
    /// </summary>
    public class CreateEMDocumentArgs
    {
        public CreateEMDocumentArgs(EMDocumentFileMoniker fileMoniker, bool show)
            : this(fileMoniker, show, false, null)
        {
        }

        /// <param name="fileMoniker">Die Datei (leer: neues Dokument).</param>
        /// <param name="show">Das Dokument in seinem Fenster anzeigen.</param>
        /// <param name="createAlways">Auch erzeugen, wenn die Datei schon geöffnet ist.</param>
        /// <param name="runtimeLicenses">Laufzeit-Lizenzen für das Dokument (oder null).</param>
        public CreateEMDocumentArgs(EMDocumentFileMoniker fileMoniker, bool show, bool createAlways, List<RuntimeLicenseItem> runtimeLicenses)
        {
            FileMoniker = fileMoniker;
            Show = show;
            CreateAlways = createAlways;
            if (runtimeLicenses != null && runtimeLicenses.Count > 0)
            {
                RuntimeLicenseState = new RuntimeLicenseState(runtimeLicenses);
            }
        }

        public EMDocumentFileMoniker FileMoniker { get; set; }

        public bool Show { get; set; }

        public bool CreateAlways { get; set; }

        /// <summary>
        /// Über das Objektmodell (Add-In) erzeugt, nicht vom Anwender.
        /// </summary>
        public bool IsCreatedFromObjectModel { get; set; }

        /// <summary>
        /// Den Willkommensbildschirm für dieses Dokument nicht anzeigen.
        /// </summary>
        public bool SkipWelcomeScreen { get; set; }

        /// <summary>
        /// Die Datei nach dem Laden nicht geöffnet halten.
        /// </summary>
        public bool CloseFileHandle { get; set; }

        internal RuntimeLicenseState RuntimeLicenseState { get; private set; }

        /// <summary>
        /// Temporäre Dateien, die mit dem Dokument (oder bei einem Ladefehler) gelöscht werden.
        /// </summary>
        public List<string> CleanupTempFiles { get; } = new List<string>();

        /// <summary>
        /// Öffnet die Datei des Monikers und liefert den zum Format passenden Leser:
        /// ZIP-Archiv (.empx), GZip oder reines XML.
        /// </summary>
        internal EMDocumentStreamReader CreateDocumentStreamReader()
        {
            if (FileMoniker == null || string.IsNullOrEmpty(FileMoniker.Filename))
            {
                throw new ArgumentException(nameof(FileMoniker));
            }

            string name = FileMoniker.Name ?? FileMoniker.Filename;
            string filename = FileMoniker.Filename;
            EMDocumentStreamReader rdr = EMDocumentStreamReader.CreateReader(FileMoniker.OpenStream(), name, filename);
            rdr.IsRestored = FileMoniker.IsRestored;
            return rdr;
        }
    }
}
