/*
 * Defines plain integer codes: StreetTypes holds constants 0 to 10, and FeatureTypes is an enum
 * whose values are partly set explicitly and leave gaps.
 */
namespace BriveVik.PTVConnector.mapserver.special
{
    public static class StreetTypes
    {
        public const int STREET_UNKNOWN = 0;
        public const int STREET_MOTORWAY = 1;
        public const int STREET_DOUBLE = 2;
        public const int STREET_SINGLE = 3;
        public const int STREET_DISTRICT = 4;
        public const int STREET_COUNTRY = 5;
        public const int STREET_TOWN = 6;
        public const int STREET_FERRY = 7;
        public const int STREET_UNSPECIFIED = 8;
        public const int STREET_PEDESTRIAN = 9;
        public const int STREET_PATHS = 10;
    }
    /// <summary>
    /// Each unassigned member takes the previous value plus one. Hoehe_0_20 is 2 up to
    /// Hoehe_600_800 at 9, then Hoehe_800_1000 jumps to 11, so no member has the value 10.
    /// </summary>
    public enum FeatureTypes
    {
        Hoehe_Kleiner_0 = 1,
        Hoehe_0_20,
        Hoehe_20_50,
        Hoehe_50_100,
        Hoehe_100_200,
        Hoehe_200_400,
        Hoehe_400_500,
        Hoehe_500_600,
        Hoehe_600_800,
        Hoehe_800_1000 = 11,
        Hoehe_1000_1500,
        Hoehe_1500_2000,
        Hoehe_2000_3000,
        Hoehe_3000_4000,
        Hoehe_4000_5000,
        Hoehe_Groesser_5000,
        /// <summary>
        /// Wald is 19, so Bebauung, Friedhof and Einkaufszentrum are 20, 21 and 22, and 18 is
        /// unused.
        /// </summary>
        Wald = 19,
        Bebauung,
        Friedhof,
        Einkaufszentrum,
        KulturellesGebaeude = 29,
        Industrie,
        Schulen,
        OeffentlichesGebaeude,
        Parkplaetze = 35,
        Fussgaengerzonen = 37,
        Flughafen = 40,
        Landebahnen,
        Wohngebiet = 43,
        Krankenhaeuser = 45,
        Park = 50,
        Sportanlagen = 52,
        Gewaesser = 60,
        Tunnel = 66,
        Bruecke,
        Grenzen = 70,
        Eisenbahn = 80,
        Militaergelaende = 89,
        Nationalparks = 91,
        Sand = 246,
        ParkImWasser = 247,
        /// <summary>
        /// Regionen follows ParkImWasser and is 248, which leaves 249 free before
        /// GrueneEmissionszone at 250. Gelbe and Rote then take 251 and 252.
        /// </summary>
        Regionen,

        GrueneEmissionszone = 250,
        GelbeEmissionszone,
        RoteEmissionszone
    }
}
