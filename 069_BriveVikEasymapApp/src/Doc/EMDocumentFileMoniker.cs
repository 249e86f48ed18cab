using System.IO;
using BriveVik.Common.IO;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Bezeichnet die Datei eines Dokuments: Anzeigename und lokaler Dateiname.
    /// Ein Moniker ohne Dateinamen steht für ein neues Dokument.
    /// </summary>
    public sealed class EMDocumentFileMoniker : IFileMoniker
    {
        private Stream m_Stream;

        private EMDocumentFileMoniker(string name, string filename)
        {
            Name = name;
            Filename = filename;
        }

        public static EMDocumentFileMoniker Create(string name, string filename)
        {
            return new EMDocumentFileMoniker(name, filename);
        }

        public static EMDocumentFileMoniker CreateEmpty()
        {
            return new EMDocumentFileMoniker(null, null);
        }

        /// <summary>
        /// Anzeigename (null für die Standardvorlage).
        /// </summary>
        public string Name { get; set; }

        public string Filename { get; set; }

        /// <summary>
        /// Die Datei ist eine wiederhergestellte Autosave-Kopie.
        /// </summary>
        public bool IsRestored { get; set; }

        /// <summary>
        /// Fenster für Rückfragen beim Laden.
        /// </summary>
        public IWin32Window ParentWnd { get; set; }

        /// <summary>
        /// Öffnet die Datei lesend; andere dürfen sie lesen.
        /// </summary>
        internal Stream OpenStream()
        {
            m_Stream = new FileStream(Filename, FileMode.Open, FileAccess.Read, FileShare.Read);
            return m_Stream;
        }

        /// <summary>
        /// Gibt Verweise auf die geöffnete Datei frei; der Stream gehört danach dem Leser.
        /// </summary>
        internal void ReleaseResources()
        {
            m_Stream = null;
        }
    }
}
