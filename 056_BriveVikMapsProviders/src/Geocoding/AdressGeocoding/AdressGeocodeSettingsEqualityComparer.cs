/*
 * Holds one shared comparer that AdressGeocodeSettings.Equals and GetHashCode both delegate to, so
 * equality and hashing come from the same PropertyComparer base logic.
 */
using BriveVik.Common.Comparison;

namespace BriveVik.Maps.Providers.Geocoding.AdressGeocoding
{
    public class AdressGeocodeSettingsEqualityComparer : PropertyComparer<AdressGeocodeSettings>
    {
        public AdressGeocodeSettingsEqualityComparer()
            : base()
        {
        }

        /// <summary>
        /// Created once when the type loads; the private setter lets only this class replace it.
        /// </summary>
        private static AdressGeocodeSettingsEqualityComparer _Instance = new AdressGeocodeSettingsEqualityComparer();
        public static AdressGeocodeSettingsEqualityComparer Instance
        {
            get
            {
                return AdressGeocodeSettingsEqualityComparer._Instance;
            }
            private set
            {
                AdressGeocodeSettingsEqualityComparer._Instance = value;
            }
        }
    }
}
