namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
    /// <summary>Texts of the MELRANIA map creation (messages, progress, property names).</summary>
    internal static class Physical_Creation_Resources
    {
        public static string BorderStyleAußengrenze { get { return "Außengrenze"; } }
        public static string ConversionRights_AllowAggregateConversion { get { return "Konvertierung und Aggregation erlaubt"; } }
        public static string ConversionRights_AllowConversion { get { return "Konvertierung erlaubt"; } }
        public static string ConversionRights_ForbidConversion { get { return "Konvertierung nicht erlaubt"; } }
        public static string CreateBorderStyle { get { return "Grenzdarstellung erzeugen"; } }
        public static string ErrAggregateBordersToAreas { get { return "Die Grenzen der Ebene {0} konnten nicht zu Gebieten zusammengesetzt werden."; } }
        public static string ErrAreaChaining { get { return "Die Grenzen der Ebene {0} konnten nicht verkettet werden."; } }
        public static string ErrAreaNotFound { get { return "Das Gebiet wurde nicht gefunden."; } }
        public static string ErrBorderNeighbour { get { return "Ungültige Nachbarn einer Grenze: {0} / {1}."; } }
        public static string ErrCreateAreasOfLayer { get { return "Die Gebiete der Ebene {0} konnten nicht aus der Ebene {1} erzeugt werden."; } }
        public static string ErrCreateBordersOfLayer { get { return "Die Grenzen der Ebene {0} konnten nicht aus der Ebene {1} erzeugt werden."; } }
        public static string ErrCreateEmpty { get { return "Es wurde nichts zum Exportieren angegeben."; } }
        public static string ErrExportEmptyLayer { get { return "Die Ebene {0} enthält keine Elemente."; } }
        public static string ErrExportGeneralizeBorder { get { return "Eine Grenze konnte nicht generalisiert werden."; } }
        public static string ErrExportHierarchical { get { return "Die Ebene {1} ist nicht hierarchisch zur Ebene {0}."; } }
        public static string ErrExportNonHierarchical { get { return "Die Ebenen {0} und {1} sind nicht hierarchisch."; } }
        public static string ErrExportNonNumericKeys { get { return "Die Ebene {0} hat nicht-numerische Schlüssel."; } }
        public static string ErrNoDefaultTemplate { get { return "Die Karte hat keine Standardvorlage."; } }
        public static string ErrOuterBorderNeighbour { get { return "Ungültige Nachbarn einer Außengrenze: {0} / {1}."; } }
        public static string ExportBorderStyle { get { return "Grenzdarstellung {0}"; } }
        public static string GenPolyElim { get { return "Kleine Polygone entfernen"; } }
        public static string Generalisierung { get { return "Generalisierung"; } }
        public static string GeneralisierungInMetern { get { return "Generalisierung (m)"; } }
        public static string Koordinatensystem { get { return "Koordinatensystem"; } }
        public static string ProgressAreaChain { get { return "Gebiete werden verkettet"; } }
        public static string ProgressCreateAreas { get { return "Gebiete werden erzeugt"; } }
        public static string ProgressInsertAreasAggregated { get { return "Aggregierte Gebiete werden eingefügt"; } }
        public static string ProgressInsertBorders { get { return "Grenzen werden eingefügt"; } }
        public static string ProgressSave { get { return "Karte wird gespeichert"; } }
        public static string ProgressSplitAreas { get { return "Gebiete werden aufgeteilt"; } }
        public static string ProgressSplitPolygons { get { return "Polygone werden aufgeteilt"; } }
        public static string SnappingInMetern { get { return "Fangradius (m)"; } }
        public static string UmwandlungDerGeometrie { get { return "Umwandlung der Geometrie"; } }
        public static string WarnExportCoordDatum { get { return "Das Koordinatensystem der Quelle hat kein Datum."; } }
        public static string WarnungGebietsgrenzmaskeBeiMelraniaExport { get { return "Eine Gebietsgrenzenmaske wird beim MELRANIA-Export nicht berücksichtigt."; } }
    }
}
