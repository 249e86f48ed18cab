/*
 * Describes an address-based geocoder coupling that also carries the map area it targets, and can
 * make a copy of itself.
 */
using System.Diagnostics;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.Kopplung
{
    [DebuggerDisplay("DataSource={DataSource?.Caption}, GeocodeSettings={GeocodeSettings}, Type={GetType().Name}")]
    public class AdressGeocoderDefinition : StructuralAdressDefinition, IGeocoderKopplungDefinition
    {
        public AdressGeocoderDefinition()
        {
        }

        public AdressGeocoderDefinition(AdressGeocodeSettings geocodeSettings) : base(geocodeSettings)
        {
        }

        public GeographicArea Map { get; set; }

        /// <summary>
        /// Builds a new definition from the same geocode settings, then assigns DataSource, Map,
        /// MatchQualitiesProvider and State from this one; any other property keeps whatever the
        /// new instance starts with.
        /// </summary>
        public AdressGeocoderDefinition Clone()
        {
            var result = new AdressGeocoderDefinition(this.GeocodeSettings)
            {
                DataSource = this.DataSource,
                Map = this.Map,
                MatchQualitiesProvider = this.MatchQualitiesProvider,
                State = this.State
            };
            return result;
        }
    }
}
