using BriveVik.Drawing;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
    /// <summary>
    ///  Weitere Einstellungen zum Serialisieren von Legendeneinträgen.
    /// </summary>
    public class LegendDescriptionSerializationSettings
    {
        /// <summary>
        /// Die Standardhöhe des Beispiels eines Eintrags. 
        /// </summary>
        public int DefaultEntryImageSize { get; set; } = 16;

        /// <summary>
        /// Das DPI für die Beispiele innerhalb der Legende.
        /// </summary>
        public int EntryImageDpI { get; set; } = 96;

        /// <summary>
        /// Die Farbe der Ränder um Beispiele (achtung: das Farbschema wird nicht berücksichtigt).
        /// </summary>
        public Color ThemedColorReplacement { get; set; } = Color.Empty;
    }
}
