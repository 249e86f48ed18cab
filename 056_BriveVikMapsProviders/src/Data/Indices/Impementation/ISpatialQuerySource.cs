/*
 * Declares a spatial query source that returns ISpatialElement sequences for a rectangle or for a
 * point, together with its own SpatialReference.
 */
using BriveVik.Drawing;
using BriveVik.Projection;
using System.Collections.Generic;


namespace BriveVik.Maps.Providers.Data.Indices.Impementation
{
    public interface ISpatialQuerySource
    {
        #region Interface ISpatialQuerySource

        IEnumerable<ISpatialElement> GetObjectsIn(RectangleF bereich);
        IEnumerable<ISpatialElement> GetObjectsAt(PointF punkt);
               
        SpatialReference ProjectionSettings { get; }

        #endregion
    }
}
