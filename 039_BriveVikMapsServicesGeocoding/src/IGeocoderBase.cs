using System.ComponentModel;

using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Services.Geocoding
{
  /// <summary>
  /// Contract for geocoders that turn one row of a typed list into a coordinate.
  /// </summary>
  public interface IGeocoderBase
  {
    /// <summary>
    /// Gets the position for the given row 
    /// </summary>
    /// <param name="row">Row for which the geocode should be performed.</param>
    /// <returns>Position with WGS84 coordinates</returns>
    IGeoCoordinate GetPosition(ITypedList table, object row);

  }
}
