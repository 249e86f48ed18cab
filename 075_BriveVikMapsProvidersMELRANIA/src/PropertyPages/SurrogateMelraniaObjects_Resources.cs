namespace BriveVik.Maps.Providers.MELRANIA
{
    /// <summary>Texts of the editable MELRANIA styles (surrogate objects) in 075 and 048.</summary>
    internal static class SurrogateMelraniaObjects_Resources
    {
        public static string Geklammert_Unterschiedlich { get { return "(unterschiedlich)"; } }
        public static string Keine { get { return "Keine"; } }
        public static string Kontur { get { return "Kontur"; } }
        public static string Linksbuendig { get { return "Linksbündig"; } }
        public static string PropSchattenbreite { get { return "Schattenbreite"; } }
        public static string PropSchattenbreite_HinweisLang { get { return "Breite des Schattens der Ebene"; } }
        public static string PropShadowColor { get { return "Schattenfarbe"; } }
        public static string PropShadowColor_HinweisLang { get { return "Farbe des Schattens der Ebene"; } }
        public static string Rechtsbuendig { get { return "Rechtsbündig"; } }
        public static string Schatten { get { return "Schatten"; } }
        public static string VisibleTypeConverter_False { get { return "Unsichtbar"; } }
        public static string VisibleTypeConverter_True { get { return "Sichtbar"; } }
        public static string Zentriert { get { return "Zentriert"; } }
    }

    /// <summary>Texts of the MELRANIA abstraction layer.</summary>
    internal static class Melrania_Abstraction_Resource
    {
        public static string AlleEbenen { get { return "Alle Ebenen"; } }
        public static string Barrieren { get { return "Barrieren"; } }
        public static string Stand { get { return "Stand"; } }
    }
}

namespace BriveVik.Maps.Providers.MELRANIA.Element.Helper
{
    /// <summary>Resource class of the MELRANIA elements' property texts (named by DefaultResourceClass).</summary>
    internal static class Element_Resources
    {
        public static string Fmt_AenderungDerSymboldarstellungVon_0_ { get { return "Änderung der Symboldarstellung von {0}"; } }
        public static string Fmt_AenderungDerTextdarstellungVon_0_ { get { return "Änderung der Textdarstellung von {0}"; } }
        public static string Fmt_UmbenennenVon_0_ { get { return "Umbenennen von {0}"; } }
    }
}
