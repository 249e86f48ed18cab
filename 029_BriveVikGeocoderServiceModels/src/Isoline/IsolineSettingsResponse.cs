/*
 * Copies the current static isoline limits at construction, so later changes to IsolineSettings
 * leave existing instances unchanged.
 */
namespace BriveVik.GeocoderService.Models.Isoline
{
    public class IsolineSettingsResponse
    {
        public int MaxDistanceInMeters { get; set; } = IsolineSettings.MaxDistanceInMeters;

        public int MaxTimeInSeconds { get; set; } = IsolineSettings.MaxTimeInSeconds;
    }
}
