/*
 * Supplies fixed German display names for the kinds of projection as static read-only properties.
 */
namespace BriveVik.Projection.Properties
{
    /// <summary>
    /// Texte der Projektion (Bezeichnungen der Projektionsarten).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Each property returns its literal directly, with no lookup by culture, so these texts
        /// stay German whatever the user interface language is.
        /// </summary>
        internal static string GeografischeKoordinaten { get { return "Geografische Koordinaten"; } }
        internal static string Mercatorprojektion { get { return "Mercatorprojektion"; } }
        internal static string TransversaleMercatorprojektion { get { return "Transversale Mercatorprojektion"; } }
        internal static string UTM { get { return "UTM"; } }
        internal static string SchiefachsigeMercatorprojektion { get { return "Schiefachsige Mercatorprojektion"; } }
        internal static string LambertZylindrischFlächentreu { get { return "Lambert zylindrisch flächentreu"; } }
        internal static string MillersProjektion { get { return "Millers Projektion"; } }
        internal static string LambertsKonformeKonischeProjektion { get { return "Lamberts konforme konische Projektion"; } }
        internal static string LambertsFlächentreueProjektion { get { return "Lamberts flächentreue Projektion"; } }
    }
}
