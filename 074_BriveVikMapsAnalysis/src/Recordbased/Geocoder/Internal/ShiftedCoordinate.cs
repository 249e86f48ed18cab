/*
 * A geo coordinate that, after the base projection, passes the projected point through an optional
 * delegate together with its key and hit count. Callers can use this to offset points that share a
 * key.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder.Internal
{
  internal class ShiftedCoordinate : GeoCoordinate
  {
    public ShiftedCoordinate(PointF coordinate, SpatialReference spatialReference,
      int hitCount,
      object key,
      ShiftCoordinateDelegate shiftCoordinateDelegate)
      : base(coordinate, spatialReference)
    {
      HitCount = hitCount;
      Key = key;

      ShiftCoordinateDelegate = shiftCoordinateDelegate;
    }

    public int HitCount { get; private set; }
    public object Key { get; private set; }

    public ShiftCoordinateDelegate ShiftCoordinateDelegate { get; private set; }


    /// <summary>
    /// The shift runs after projection, so the delegate works in the target reference's units.
    /// Without a delegate, the projected point is returned unchanged.
    /// </summary>
    protected override PointF AfterProjection(PointF fpt, SpatialReference spatialReference)
    {
      PointF ptShifted = base.AfterProjection(fpt, spatialReference);

      if (ShiftCoordinateDelegate != null)
      {
        ptShifted = ShiftCoordinateDelegate(ptShifted, Key, HitCount, spatialReference);
      }

      return ptShifted;
    }


  }
}
