/*
 * Finds the map area a coupling definition is tied to, for the three geocoder definition types
 * that carry one.
 */
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.Kopplung
{
    public static class KopplungDefinitionExtensions
    {
        public static GeographicArea GetMap(this IStructuralKopplungDefinition def)
        {
            if (def is LatLonGeocoderDefinition llg)
            {
                return llg.Map;
            }
            if (def is MapBoundGeocoderDefinition mbg)
            {
                // A map-bound definition without a layer yields null, as does any type not checked
                // here.
                return mbg.Layer?.GeographicArea;
            }
            if (def is AdressGeocoderDefinition agg)
            {
                return agg.Map;
            }
            return null;
        }
    }
}
