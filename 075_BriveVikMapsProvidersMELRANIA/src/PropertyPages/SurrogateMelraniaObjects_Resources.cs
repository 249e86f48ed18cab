/*
 * Holds fixed German display texts as static read-only properties, each returning one constant
 * string, in three classes of three namespaces. EditableSymboldarstellung names the class in this
 * namespace through DefaultResourceClass. The key strings in its CategoryResAttribute and
 * LTPropertyResAttribute attributes, such as Darstellung, Effekt, Form or Groesse, are property
 * names of that class. Renaming a property here therefore has to be matched in those attribute
 * strings. The other two classes hold texts for the abstraction layer and for the element helpers.
 */
namespace BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects
{
    /// <summary>Texts of the editable MELRANIA styles (surrogate objects) in 075 and 048.</summary>
    internal static class SurrogateMelraniaObjects_Resources
    {
        /// <summary>
        /// The parentheses are part of the returned text, so a caller shows it as it stands.
        /// </summary>
        public static string Geklammert_Unterschiedlich { get { return "(unterschiedlich)"; } }
        public static string Keine { get { return "Keine"; } }
        public static string Kontur { get { return "Kontur"; } }
        public static string Linksbuendig { get { return "Linksbündig"; } }
        /// <summary>
        /// Each Prop key pairs a short name with a longer hint under the same key plus
        /// _HinweisLang; both pairs are about the layer's shadow.
        /// </summary>
        public static string PropSchattenbreite { get { return "Schattenbreite"; } }
        public static string PropSchattenbreite_HinweisLang { get { return "Breite des Schattens der Ebene"; } }
        public static string PropShadowColor { get { return "Schattenfarbe"; } }
        public static string PropShadowColor_HinweisLang { get { return "Farbe des Schattens der Ebene"; } }
        public static string Rechtsbuendig { get { return "Rechtsbündig"; } }
        public static string Schatten { get { return "Schatten"; } }
        /// <summary>
        /// Texts for the true and false states of a visibility flag, as the key suffixes say.
        /// </summary>
        public static string VisibleTypeConverter_False { get { return "Unsichtbar"; } }
        public static string VisibleTypeConverter_True { get { return "Sichtbar"; } }
        public static string Zentriert { get { return "Zentriert"; } }
        public static string Abstand { get { return "Abstand"; } }
        /// <summary>
        /// Label key of the Style property in EditableSymboldarstellung.
        /// </summary>
        public static string Art { get { return "Art"; } }
        public static string Ausrichtung { get { return "Ausrichtung"; } }
        /// <summary>
        /// Label key of the Label property in EditableSymboldarstellung.
        /// </summary>
        public static string Bezeichnung { get { return "Bezeichnung"; } }
        public static string BezeichnungInDerLegende { get { return "Bezeichnung in der Legende"; } }
        /// <summary>
        /// Category key shared by Label and InternalID in EditableSymboldarstellung.
        /// </summary>
        public static string BezeichnungSichtbarkeit { get { return "Bezeichnung und Sichtbarkeit"; } }
        /// <summary>
        /// Category key of Visible. Unlike the other category keys, it carries a Cat_ prefix, while
        /// its text has none.
        /// </summary>
        public static string Cat_Sichtbarkeit { get { return "Sichtbarkeit"; } }
        /// <summary>
        /// Category key shared by Form, FillColor, LineColor and Symbolsize.
        /// </summary>
        public static string Darstellung { get { return "Darstellung"; } }
        /// <summary>
        /// Category key of Style.
        /// </summary>
        public static string Effekt { get { return "Effekt"; } }
        public static string Farbe { get { return "Farbe"; } }
        public static string FarbeDerInnenlinie { get { return "Farbe der Innenlinie"; } }
        public static string FarbeDerRandlinien { get { return "Farbe der Randlinien"; } }
        /// <summary>
        /// Label key of the Form property.
        /// </summary>
        public static string Form { get { return "Form"; } }
        /// <summary>
        /// Label key of FillColor.
        /// </summary>
        public static string Fuellfarbe { get { return "Füllfarbe"; } }
        /// <summary>
        /// Label key of Symbolsize.
        /// </summary>
        public static string Groesse { get { return "Größe"; } }
        public static string Linienbreite { get { return "Linienbreite"; } }
        public static string Linienstil { get { return "Linienstil"; } }
        public static string Rahmen { get { return "Rahmen"; } }
        /// <summary>
        /// Label key of LineColor.
        /// </summary>
        public static string Randfarbe { get { return "Randfarbe"; } }
        /// <summary>
        /// This key returns a scale-range text. It is not used by the Scale property of
        /// EditableSymboldarstellung, which carries no resource attribute.
        /// </summary>
        public static string Scale { get { return "Maßstabsbereich"; } }
        public static string Schattenabstand { get { return "Schattenabstand"; } }
        public static string Schattenfarbe { get { return "Schattenfarbe"; } }
        public static string Schrift { get { return "Schrift"; } }
        public static string Schriftart { get { return "Schriftart"; } }
        public static string Schriftfarbe { get { return "Schriftfarbe"; } }
        /// <summary>
        /// Label key of the Visible property.
        /// </summary>
        public static string SichtbarInDerKarte { get { return "Sichtbar in der Karte"; } }
        public static string SichtbarInDerLegende { get { return "Sichtbar in der Legende"; } }
        public static string Strichlierung { get { return "Strichlierung"; } }
        public static string Textfeld { get { return "Textfeld"; } }
    }
}

namespace BriveVik.Maps.Providers.MELRANIA
{
    /// <summary>Texts of the MELRANIA abstraction layer.</summary>
    internal static class Melrania_Abstraction_Resource
    {
        /// <summary>
        /// Same pattern: each key returns one constant text, with key and text spelt alike.
        /// </summary>
        public static string AlleEbenen { get { return "Alle Ebenen"; } }
        public static string Barrieren { get { return "Barrieren"; } }
        public static string Originalpositionsanzeige { get { return "Originalpositionsanzeige"; } }
        public static string Stand { get { return "Stand"; } }
    }
}

namespace BriveVik.Maps.Providers.MELRANIA.Element.Helper
{
    /// <summary>Resource class of the MELRANIA elements' property texts (named by DefaultResourceClass).</summary>
    internal static class Element_Resources
    {
        /// <summary>
        /// The Fmt_ texts each hold one {0} placeholder and are meant for string.Format with one
        /// argument; calling it with no argument throws a FormatException.
        /// </summary>
        public static string Fmt_AenderungDerSymboldarstellungVon_0_ { get { return "Änderung der Symboldarstellung von {0}"; } }
        public static string Fmt_AenderungDerTextdarstellungVon_0_ { get { return "Änderung der Textdarstellung von {0}"; } }
        public static string Fmt_UmbenennenVon_0_ { get { return "Umbenennen von {0}"; } }
        public static string Anbindung { get { return "Anbindung"; } }
        public static string AnzahlGrenztextpunkte { get { return "Anzahl Grenztextpunkte"; } }
        public static string Ausrichtung { get { return "Ausrichtung"; } }
        /// <summary>
        /// The key carries a Gruppenueberschrift suffix, but the text is only the heading word
        /// itself.
        /// </summary>
        public static string BeschriftungGruppenueberschrift { get { return "Beschriftung"; } }
        public static string Bezeichnung { get { return "Bezeichnung"; } }
        public static string Darstellung { get { return "Darstellung"; } }
        public static string Darstellungstyp { get { return "Darstellungstyp"; } }
        /// <summary>
        /// Key and text differ in wording here: the text names the label as it is displayed.
        /// </summary>
        public static string EffektiveBeschriftung { get { return "Angezeigte Beschriftung"; } }
        public static string Farbe { get { return "Farbe"; } }
        public static string Flaeche { get { return "Fläche"; } }
        public static string Gebiet { get { return "Gebiet"; } }
        public static string Gebietsname { get { return "Gebietsname"; } }
        public static string Gebietsnummer { get { return "Gebietsnummer"; } }
        public static string Grenztext { get { return "Grenztext"; } }
        public static string Grenztyp { get { return "Grenztyp"; } }
        public static string ID { get { return "ID"; } }
        /// <summary>
        /// The short key Infos returns the full word.
        /// </summary>
        public static string Infos { get { return "Informationen"; } }
        public static string Linienobjekt { get { return "Linienobjekt"; } }
        public static string ObjektID { get { return "Objekt-ID"; } }
        public static string Originalbeschriftung { get { return "Originalbeschriftung"; } }
        public static string Standardbeschriftung { get { return "Standardbeschriftung"; } }
        public static string Statistik { get { return "Statistik"; } }
        public static string Symboldarstellung { get { return "Symboldarstellung"; } }
        public static string Textdarstellung { get { return "Textdarstellung"; } }
        public static string TextpunktInPolygon { get { return "Textpunkt im Gebiet"; } }
        public static string Winkel { get { return "Winkel"; } }
        public static string ZugeordneterGrenztext { get { return "Zugeordneter Grenztext"; } }
    }
}
