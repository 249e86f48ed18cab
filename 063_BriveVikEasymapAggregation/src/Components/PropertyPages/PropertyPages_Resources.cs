/*
 * Fixed German label texts for the property pages. Each is a static read-only property whose
 * getter returns a string literal, so every call yields the same text and nothing can change it at
 * run time. Two entries are composite format strings that need arguments. All others are used as
 * they stand.
 */
namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class PropertyPages_Resources
    {
        /// <summary>
        /// The expression-bodied getters hold no state, so changing a text means editing only its
        /// literal, and there is no initialization order to keep.
        /// </summary>
        internal static string Aenderbar => "Änderbar";
        internal static string AnzahlBausteine => "Anzahl Bausteine";
        internal static string AnzahlDistrikte => "Anzahl Distrikte";
        internal static string AnzahlStellen => "Anzahl Stellen";
        internal static string AnzahlStandorte => "Anzahl Standorte";
        internal static string Barrieren => "Barrieren";
        internal static string Basisdaten => "Basisdaten";
        internal static string Bausteinebene => "Bausteinebene";
        internal static string Bezeichnung => "Bezeichnung";
        internal static string BezeichnungPlural => "Bezeichnung (Mehrzahl)";
        internal static string BezeichnungSingular => "Bezeichnung (Einzahl)";
        internal static string Datenquelle => "Datenquelle";
        internal static string Datenzugriff => "Datenzugriff";
        internal static string DistriktdatenAenderbar => "Distriktdaten änderbar";
        internal static string Distanzmatrizen => "Distanzmatrizen";
        internal static string Distriktebene => "Distriktebene";
        internal static string Ebene => "Ebene";
        internal static string EinGebiet => "Ein Gebiet";
        internal static string EinStandort => "Ein Standort";
        internal static string EinheitlicheLaenge => "Einheitliche Länge";
        internal static string FormatierteGebietsnummernAnzeigen => "Formatierte Gebietsnummern anzeigen";
        internal static string FreiVergebenerSchluessel => "Frei vergebener Schlüssel";
        internal static string Gebietsebene => "Gebietsebene";
        internal static string HierarchischerSchluessel => "Hierarchischer Schlüssel";
        /// <summary>
        /// Returns the same text as HierarchischerSchluessel just above. Each property has its own
        /// literal, so editing one leaves the other unchanged.
        /// </summary>
        internal static string IsKeyHierarchisch => "Hierarchischer Schlüssel";
        internal static string Kartengrundlage => "Kartengrundlage";
        internal static string Kartengrundlage_Datei => "Datei der Kartengrundlage";
        /// <summary>
        /// Composite format with two placeholders. Formatted with "X" and "Y" it reads "Koordinate
        /// aus den Spalten X und Y". Passing fewer than two arguments to string.Format throws a
        /// FormatException.
        /// </summary>
        internal static string KoordinateInSpalte => "Koordinate aus den Spalten {0} und {1}";
        internal static string Koordinatensystem => "Koordinatensystem";
        internal static string MehrereGebiete => "Mehrere Gebiete";
        internal static string MehrereStandorte => "Mehrere Standorte";
        internal static string Mehrfachzuordnung => "Mehrfachzuordnung";
        internal static string NichtZugeordneteBausteine => "Nicht zugeordnete Bausteine";
        internal static string Nummernformat => "Nummernformat";
        /// <summary>
        /// Also has two placeholders, {0} before "über" and {1} for the key column. Formatted with
        /// "Orte" and "PLZ" it gives "Position aus Orte über die Schlüsselspalte PLZ", and it needs
        /// both arguments just like KoordinateInSpalte.
        /// </summary>
        internal static string PositionInSpalte => "Position aus {0} über die Schlüsselspalte {1}";
        internal static string Positionsdefinition => "Positionsdefinition";
        internal static string Quelle => "Quelle";
        internal static string Schluessellaenge => "Schlüssellänge";
        internal static string Schluessellaenge_Eigenanteil => "Schlüssellänge (eigener Anteil)";
        internal static string Schluesselsystematik => "Schlüsselsystematik";
        /// <summary>
        /// The Show entries hold the property name spelled out in mixed English and German rather
        /// than a translated label.
        /// </summary>
        internal static string ShowDependentTables => "Show Dependent Tables";
        internal static string ShowFormatSettingProperties => "Show Format Setting Properties";
        internal static string ShowMapSource => "Show Map Source";
        internal static string ShowMehrfachzuordnungErlaubt => "Show Mehrfachzuordnung Erlaubt";
        /// <summary>
        /// The text spells "is" in lower case, unlike its neighbours.
        /// </summary>
        internal static string ShowPropIsKeyHierarchisch => "Show Prop is Key Hierarchisch";
        internal static string ShowSchluessellaengeEigenanteil => "Show Schlüssellänge Eigenanteil";
        internal static string ShowUseFormatierteGebietsnummern => "Show Use Formatierte Gebietsnummern";
        internal static string SpalteMitFarben => "Spalte mit Farben";
        internal static string SpalteMitGewichtungen => "Spalte mit Gewichtungen";
        internal static string SpalteMitNamen => "Spalte mit Namen";
        internal static string SpalteMitNummern => "Spalte mit Nummern";
        internal static string SpalteMitZuordnungsquelle => "Spalte mit Zuordnungsquelle";
        internal static string SpalteMitZuordnungsziel => "Spalte mit Zuordnungsziel";
        internal static string Statistik => "Statistik";
        internal static string Stellen => "Stellen";
        internal static string Struktur => "Struktur";
        internal static string Strukturdatentabelle => "Strukturdatentabelle";
        internal static string UebergeordneteEbene => "Übergeordnete Ebene";
        internal static string ZugeordneteBausteine => "Zugeordnete Bausteine";
        internal static string Zuordnung => "Zuordnung";
        internal static string ZuordnungAenderbar => "Zuordnung änderbar";
        internal static string Zuordnungsdaten => "Zuordnungsdaten";
        internal static string ZusatzdateienFuerOptimierung => "Zusatzdateien für Optimierung";
        /// <summary>
        /// The three Datenzugriff texts name three ways of using a table: a copy, a link, and
        /// direct access. Each needs no formatting arguments.
        /// </summary>
        internal static string DatenzugriffKopie => "Kopie der Tabelle";
        internal static string DatenzugriffVerknuepfung => "Verknüpfung mit der Tabelle";
        internal static string DatenzugriffDirekt => "Direkter Zugriff auf die Tabelle";
    }
}
