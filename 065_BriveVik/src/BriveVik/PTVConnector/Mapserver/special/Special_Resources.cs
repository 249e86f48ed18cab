/*
 * Returns fixed German display texts for the map server layers, one read-only property per text.
 * Each getter returns its literal, so the texts do not depend on the culture. The property names
 * are the keys, and the texts are only what is shown.
 */
namespace BriveVik.PTVConnector.mapserver.special
{
    /// <summary>
    /// Texte der Mapserver-Ebenen (Anzeigenamen, Kategorien und Eigenschaftsnamen, die das Property-Grid über DefaultResourceClass nachschlägt).
    /// </summary>
    internal static class Special_Resources
    {
        /// <summary>
        /// The first entries are category and property captions.
        /// </summary>
        internal static string Allgemein { get { return "Allgemein"; } }
        internal static string Darstellung { get { return "Darstellung"; } }
        internal static string Farbe { get { return "Farbe"; } }
        internal static string FarbeDerAussenlinie { get { return "Farbe der Außenlinie"; } }
        internal static string FarbeDerInnenlinie { get { return "Farbe der Innenlinie"; } }
        internal static string Fuellung { get { return "Füllung"; } }
        internal static string Sichtbarkeit { get { return "Sichtbarkeit"; } }
        internal static string Symbolfarbe { get { return "Symbolfarbe"; } }
        internal static string Textfarbe { get { return "Textfarbe"; } }
        /// <summary>
        /// The names with the EDrawStyle_ prefix are followed by an EDrawStyle member name, and
        /// their texts describe that drawing style.
        /// </summary>
        internal static string EDrawStyle_dsAREA { get { return "Fläche"; } }
        internal static string EDrawStyle_dsBITMAP { get { return "Bitmap"; } }
        internal static string EDrawStyle_dsBORDER { get { return "Rand"; } }
        internal static string EDrawStyle_dsRAILWAY { get { return "Eisenbahn"; } }
        internal static string EDrawStyle_dsTRANSPARENT { get { return "Transparent"; } }
        internal static string Kategorie { get { return "Kategorie"; } }
        internal static string Liniendarstellung { get { return "Liniendarstellung"; } }
        internal static string Objektklasse { get { return "Objektklasse"; } }
        /// <summary>
        /// The names with the TextEsac prefix label street access restrictions.
        /// </summary>
        internal static string TextEsacBlockedInWinter { get { return "Im Winter gesperrt"; } }
        internal static string TextEsacFreeForDelivery { get { return "Frei für Lieferverkehr"; } }
        internal static string TextEsacFreeForEmergency { get { return "Frei für Rettungsfahrzeuge"; } }
        internal static string TextEsacResidentialCar { get { return "Anlieger frei (Pkw)"; } }
        internal static string TextEsacResidentialTruck { get { return "Anlieger frei (Lkw)"; } }
    }
}
