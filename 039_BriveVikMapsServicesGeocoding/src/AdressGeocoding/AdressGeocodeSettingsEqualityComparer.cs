/*
 * Supplies one shared PropertyComparer instance, which AdressGeocodeSettings uses for its Equals
 * and GetHashCode overrides.
 */
using BriveVik.Common.Comparison;

namespace BriveVik.Maps.Services.Geocoding.AdressGeocoding
{
  public class AdressGeocodeSettingsEqualityComparer 
    : PropertyComparer<AdressGeocodeSettings>
  { 
    public static AdressGeocodeSettingsEqualityComparer Instance { get; private set; } = new AdressGeocodeSettingsEqualityComparer();
  }
}
