/*
 * Resolves one row of a typed list to a geographic coordinate.
 */
using BriveVik.Geometry;
using System.ComponentModel;

namespace BriveVik.Maps.Providers.Geocoding
{
    public interface IGeocoderBase
    {
        IGeoCoordinate GetPosition(ITypedList table, object row);
    }
}
