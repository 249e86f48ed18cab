/*
 * Fixed German display texts, one static property each: the first class serves the isoline
 * analysis (calculation, range, range type and transport mode, with _Help variants), the second
 * the shape output analysis (mask clipping, fill, islands, line width). When a text is read by
 * name through LocalizedResourceReader, renaming a property makes the bare name show instead of
 * its text.
 */
namespace BriveVik.Maps.Analysis.Common
{
    /// <summary>Texts of the isoline analysis.</summary>
    internal static class IsolinienanalyseImplementation_Resources
    {
        public static string BerechnungDerIsolinien { get { return "Berechnung der Isolinien"; } }
        public static string BerechnungsArt { get { return "Berechnungsart"; } }
        public static string BerechnungsArt_Help { get { return "Art der Berechnung der Isolinien"; } }
        public static string IsolinienAbrufen { get { return "Isolinien abrufen"; } }
        public static string Isolinienberechnung { get { return "Isolinienberechnung"; } }
        public static string Reichweite { get { return "Reichweite"; } }
        public static string ReichweitenTyp { get { return "Reichweitentyp"; } }
        public static string ReichweitenTyp_Help { get { return "Reichweite als Entfernung oder als Fahrzeit"; } }
        public static string TransportmittelTyp { get { return "Transportmittel"; } }
        public static string TransportmittelTyp_Help { get { return "Transportmittel für die Berechnung der Reichweite"; } }
    }

    /// <summary>Resource class of the shape output analysis (named by DefaultResourceClass).</summary>
    internal static class ShapeOutputAnalysisImplementation_Resources
    {
        public static string ClipAtMask { get { return "An der Maske abschneiden"; } }
        public static string Darstellung { get { return "Darstellung"; } }
        public static string ElementMaskedMode { get { return "Lage zur Maske"; } }
        public static string Fuellung { get { return "Füllung"; } }
        public static string Inseldarstellung { get { return "Inseldarstellung"; } }
        public static string Linienbreite { get { return "Linienbreite"; } }
    }
}
