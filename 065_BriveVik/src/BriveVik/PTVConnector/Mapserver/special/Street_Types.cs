/*
 * Returns a fixed German display text for each street class, one read-only property per class, and
 * the names keep the STREET_ prefix.
 */
namespace BriveVik.PTVConnector.mapserver.special
{
    /// <summary>
    /// Anzeigenamen der Straßenklassen (siehe StreetTypes).
    /// </summary>
    internal static class Street_Types
    {
        /// <summary>
        /// Each getter returns its literal, so the texts do not depend on the culture.
        /// </summary>
        internal static string STREET_UNKNOWN { get { return "Unbekannt"; } }
        internal static string STREET_MOTORWAY { get { return "Autobahn"; } }
        internal static string STREET_DOUBLE { get { return "Schnellstraße"; } }
        internal static string STREET_SINGLE { get { return "Fernstraße"; } }
        internal static string STREET_DISTRICT { get { return "Kreisstraße"; } }
        internal static string STREET_COUNTRY { get { return "Landstraße"; } }
        internal static string STREET_TOWN { get { return "Innerortsstraße"; } }
        internal static string STREET_FERRY { get { return "Fähre"; } }
        internal static string STREET_UNSPECIFIED { get { return "Nicht spezifiziert"; } }
        internal static string STREET_PEDESTRIAN { get { return "Fußgängerweg"; } }
        internal static string STREET_PATHS { get { return "Wege"; } }
    }
}
