/*
 * Gives any layer element a representative geographic coordinate by wrapping it in a new
 * ElementGeoCoordinate on each call.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.Coordinates;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers
{
    public static class LayerElementExtensions
    {
        public static IGeoCoordinate GetRepresentativeGeoCoordinate(this ILayerElement lel)
        {
            var result = new ElementGeoCoordinate(lel);

            return result;
        }
    }
}
