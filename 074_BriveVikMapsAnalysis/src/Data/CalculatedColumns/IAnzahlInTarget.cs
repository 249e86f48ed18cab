/*
 * A delegate yields points within given bounds; implementers count the source points, in the given
 * source spatial reference, contained in the target identified by a key.
 */
using System.Collections.Generic;

using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns;

public delegate IEnumerable<PointF> PointEnumeration(RectangleF bounds);

public interface IAnzahlInTarget {
    int GetContainedPointCount(object targetKey, PointEnumeration sourcePointEnumeration, SpatialReference srSource);
}
