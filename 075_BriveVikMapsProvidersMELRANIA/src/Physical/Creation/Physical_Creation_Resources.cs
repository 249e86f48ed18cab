/*
 * Supplies fixed German texts for the MELRANIA creation code as static read-only properties. Each
 * getter returns the same string literal on every call, whatever the current UI culture. Several
 * error texts hold composite-format placeholders such as {0}, which string.Format replaces by
 * argument index. The texts named Progress hold none, and neither do the labels further down. A
 * text can be reworded here without touching its callers, as long as its placeholder numbers stay
 * the same.
 */
namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
    /// <summary>Texts of the MELRANIA map creation (messages, progress, property names).</summary>
    internal static class Physical_Creation_Resources
    {
        /// <summary>
        /// The property name itself contains ß, which C# allows in identifiers; the file must be
        /// saved in an encoding that keeps it and the umlauts in the texts.
        /// </summary>
        public static string BorderStyleAußengrenze { get { return "Außengrenze"; } }
        /// <summary>
        /// Together with the next two texts, this gives one label for each of three conversion
        /// permissions, ordered from most to least permissive.
        /// </summary>
        public static string ConversionRights_AllowAggregateConversion { get { return "Konvertierung und Aggregation erlaubt"; } }
        public static string ConversionRights_AllowConversion { get { return "Konvertierung erlaubt"; } }
        public static string ConversionRights_ForbidConversion { get { return "Konvertierung nicht erlaubt"; } }
        public static string CreateBorderStyle { get { return "Grenzdarstellung erzeugen"; } }
        /// <summary>
        /// The single placeholder {0} takes the layer the text speaks of. For example,
        /// string.Format with "Ebene1" yields "Die Grenzen der Ebene Ebene1 konnten nicht zu
        /// Gebieten zusammengesetzt werden.".
        /// </summary>
        public static string ErrAggregateBordersToAreas { get { return "Die Grenzen der Ebene {0} konnten nicht zu Gebieten zusammengesetzt werden."; } }
        public static string ErrAreaChaining { get { return "Die Grenzen der Ebene {0} konnten nicht verkettet werden."; } }
        /// <summary>
        /// This text has no placeholder, so it can be shown as is; passing it through string.Format
        /// with extra arguments also leaves it unchanged.
        /// </summary>
        public static string ErrAreaNotFound { get { return "Das Gebiet wurde nicht gefunden."; } }
        /// <summary>
        /// It needs two format arguments, for the two neighbours of the border; string.Format
        /// throws FormatException if only one is supplied.
        /// </summary>
        public static string ErrBorderNeighbour { get { return "Ungültige Nachbarn einer Grenze: {0} / {1}."; } }
        /// <summary>
        /// {0} is the layer being created and {1} the layer it is created from, in that argument
        /// order; the next text uses the same order.
        /// </summary>
        public static string ErrCreateAreasOfLayer { get { return "Die Gebiete der Ebene {0} konnten nicht aus der Ebene {1} erzeugt werden."; } }
        public static string ErrCreateBordersOfLayer { get { return "Die Grenzen der Ebene {0} konnten nicht aus der Ebene {1} erzeugt werden."; } }
        /// <summary>
        /// Has no placeholder, since it reports that nothing at all was given.
        /// </summary>
        public static string ErrCreateEmpty { get { return "Es wurde nichts zum Exportieren angegeben."; } }
        public static string ErrExportEmptyLayer { get { return "Die Ebene {0} enthält keine Elemente."; } }
        public static string ErrExportGeneralizeBorder { get { return "Eine Grenze konnte nicht generalisiert werden."; } }
        /// <summary>
        /// The placeholders appear in reverse order. string.Format(text, "A", "B") yields "Die
        /// Ebene B ist nicht hierarchisch zur Ebene A.", so the second argument is named first.
        /// </summary>
        public static string ErrExportHierarchical { get { return "Die Ebene {1} ist nicht hierarchisch zur Ebene {0}."; } }
        /// <summary>
        /// Unlike the text above, {0} and {1} appear in argument order here, and both layers are
        /// named as a pair.
        /// </summary>
        public static string ErrExportNonHierarchical { get { return "Die Ebenen {0} und {1} sind nicht hierarchisch."; } }
        /// <summary>
        /// Fills one layer into {0}; the text reports keys that are not numeric.
        /// </summary>
        public static string ErrExportNonNumericKeys { get { return "Die Ebene {0} hat nicht-numerische Schlüssel."; } }
        public static string ErrNoDefaultTemplate { get { return "Die Karte hat keine Standardvorlage."; } }
        /// <summary>
        /// Takes two arguments like the plain border text above, but it names an outer border.
        /// </summary>
        public static string ErrOuterBorderNeighbour { get { return "Ungültige Nachbarn einer Außengrenze: {0} / {1}."; } }
        /// <summary>
        /// {0} is the only varying part of the label, so each created border style gets its own
        /// name from its format argument.
        /// </summary>
        public static string ExportBorderStyle { get { return "Grenzdarstellung {0}"; } }
        public static string GenPolyElim { get { return "Kleine Polygone entfernen"; } }
        public static string Generalisierung { get { return "Generalisierung"; } }
        /// <summary>
        /// The unit metres is written into the label itself, as in SnappingInMetern below; any
        /// value shown beside it is read as metres.
        /// </summary>
        public static string GeneralisierungInMetern { get { return "Generalisierung (m)"; } }
        public static string Koordinatensystem { get { return "Koordinatensystem"; } }
        /// <summary>
        /// This and the following Progress texts are complete status lines without placeholders, so
        /// they carry no counts or layer names.
        /// </summary>
        public static string ProgressAreaChain { get { return "Gebiete werden verkettet"; } }
        public static string ProgressCreateAreas { get { return "Gebiete werden erzeugt"; } }
        public static string ProgressInsertAreasAggregated { get { return "Aggregierte Gebiete werden eingefügt"; } }
        public static string ProgressInsertBorders { get { return "Grenzen werden eingefügt"; } }
        public static string ProgressSave { get { return "Karte wird gespeichert"; } }
        public static string ProgressSplitAreas { get { return "Gebiete werden aufgeteilt"; } }
        public static string ProgressSplitPolygons { get { return "Polygone werden aufgeteilt"; } }
        public static string SnappingInMetern { get { return "Fangradius (m)"; } }
        public static string UmwandlungDerGeometrie { get { return "Umwandlung der Geometrie"; } }
        /// <summary>
        /// Warns rather than fails: the text only says that the source coordinate system lacks a
        /// datum.
        /// </summary>
        public static string WarnExportCoordDatum { get { return "Das Koordinatensystem der Quelle hat kein Datum."; } }
        /// <summary>
        /// Like the warning above, it has no placeholder; it says that an area border mask is not
        /// taken into account during the export.
        /// </summary>
        public static string WarnungGebietsgrenzmaskeBeiMelraniaExport { get { return "Eine Gebietsgrenzenmaske wird beim MELRANIA-Export nicht berücksichtigt."; } }
        /// <summary>
        /// From here on, the texts are short labels for properties and options. They contain
        /// neither placeholders nor full stops.
        /// </summary>
        public static string AkzeptierteSchluessel { get { return "Akzeptierte Schlüssel"; } }
        public static string Barrieren { get { return "Barrieren"; } }
        public static string BarrierenKartengrundlage { get { return "Barrieren-Kartengrundlage"; } }
        public static string BearbeitenDerEbenen { get { return "Ebenen bearbeiten"; } }
        public static string Beschreibung { get { return "Beschreibung"; } }
        public static string BrowseInfos { get { return "Informationen"; } }
        public static string Darstellungsmapping { get { return "Darstellungsfaktor"; } }
        public static string Dateiname { get { return "Dateiname"; } }
        public static string DikDatei { get { return "DIK-Datei"; } }
        public static string Distanzmatrizen { get { return "Distanzmatrizen"; } }
        public static string Ebene { get { return "Ebene"; } }
        public static string Ebeneneinstellungen { get { return "Ebeneneinstellungen"; } }
        public static string Einfuegeposition { get { return "Einfügeposition"; } }
        public static string ExportEbenentyp { get { return "Ebenentyp"; } }
        public static string Exportoptionen { get { return "Exportoptionen"; } }
        public static string ExportTopotype { get { return "Topografietyp"; } }
        public static string Gebietsfuellfarbe { get { return "Gebietsfüllfarbe"; } }
        /// <summary>
        /// It differs from the fill colour label above only by the bracketed addition, which tells
        /// the two settings apart when they are shown side by side.
        /// </summary>
        public static string GebietsfuellfarbeGegraut { get { return "Gebietsfüllfarbe (ausgegraut)"; } }
        public static string GeoLevel_Koordinatensystem { get { return "Ebene des Koordinatensystems"; } }
        public static string GrenzbeschriftungenExportieren { get { return "Grenzbeschriftungen exportieren"; } }
        public static string GrenzName { get { return "Bezeichnung der Grenzen"; } }
        public static string Grenztextindizierung { get { return "Grenztextindizierung"; } }
        public static string Grenztyp { get { return "Grenztyp"; } }
        public static string Hierarchie { get { return "Hierarchie"; } }
        public static string Hierarchiebschreibung { get { return "Hierarchiebeschreibung"; } }
        public static string Hinweis { get { return "Hinweis"; } }
        public static string ID { get { return "ID"; } }
        public static string InfosEinfuegen { get { return "Einfügen"; } }
        public static string Kartentyp { get { return "Kartentyp"; } }
        public static string Kompatibilitaet { get { return "Kompatibilität"; } }
        public static string Konversionsberechtigung { get { return "Konversionsberechtigung"; } }
        public static string Koordinaten { get { return "Koordinaten"; } }
        public static string Koordinateneinheit { get { return "Koordinateneinheit"; } }
        public static string KurzName { get { return "Kurzname"; } }
        public static string Layout { get { return "Layout"; } }
        public static string Lizenzierung { get { return "Lizenzierung"; } }
        public static string Lizenzkontrolle { get { return "Lizenzkontrolle"; } }
        public static string Masstab { get { return "Maßstab"; } }
        /// <summary>
        /// The label's capital letters match the spelling of MELRANIA used in the warning texts
        /// above.
        /// </summary>
        public static string MelraniaGuid { get { return "MELRANIA-ID"; } }
        public static string Nachschlagetabelle { get { return "Nachschlagetabelle"; } }
        public static string PlurName { get { return "Bezeichnung (Plural)"; } }
        public static string Produktgleichheit { get { return "Produktgleichheit"; } }
        public static string Projektionsparameter { get { return "Projektionsparameter"; } }
        public static string Quelldatei { get { return "Quelldatei"; } }
        public static string Schattenbreite { get { return "Schattenbreite"; } }
        public static string Schattenfarbe { get { return "Schattenfarbe"; } }
        public static string Schluessellaenge { get { return "Schlüssellänge"; } }
        public static string SingName { get { return "Bezeichnung (Singular)"; } }
        public static string SpalteMitBezeichnungen { get { return "Spalte mit Bezeichnungen"; } }
        public static string SpalteMitIDs { get { return "Spalte mit IDs"; } }
        public static string Sprache { get { return "Sprache"; } }
        public static string TopoGrenzdarstellungenExportieren { get { return "Topografie-Grenzdarstellungen exportieren"; } }
        public static string TopoKartengrundlage { get { return "Topografie-Kartengrundlage"; } }
        public static string Topografie { get { return "Topografie"; } }
        public static string VerweiseAufMelrania { get { return "Verweise auf Kartengrundlagen"; } }
        public static string VollstaendigeVorlageSchreiben { get { return "Vollständige Vorlage schreiben"; } }
        public static string Zeitstand { get { return "Zeitstand"; } }
    }
}
