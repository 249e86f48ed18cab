/*
 * Process-wide isoline limits read by the validator and the settings response; both are zero until
 * assigned.
 */
namespace BriveVik.GeocoderService.Models.Isoline
{
    public static class IsolineSettings
    {
        public static int MaxDistanceInMeters { get; set; }

        public static int MaxTimeInSeconds { get; set; }
    }
}
