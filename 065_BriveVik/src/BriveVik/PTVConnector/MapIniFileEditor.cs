using BriveVik.Common.Controls.TypeEditors;

namespace BriveVik.PTVConnector
{
    /// <summary>
    /// Eigentümlicher Editor - Kappsel alles drum herum, was man insbesondere auch bei Editoren mit Ressourcen verwaltung
    /// macht kann man auch gleich in einen neuen Editor ziehen.
    /// </summary>
    public class MapIniFileEditor : FileEditor
    {
        /// <summary>
        /// Initialisiert die Instanz mit "Map".ini als Filter und "ini" als Standard-Dateierweiterung.
        /// </summary>
        /// <seealso cref="FileEditor.FileEditor()"/>
        public MapIniFileEditor()
            : base(string.Format("{0} (map.ini)|map.ini|{1} (*.*)|*.*", "ptv Karten", "Alle Dateien"), "ini")
        {
        }
    }
}
