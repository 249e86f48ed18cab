/*
 * Splits a multi-part polygon into separate polygons, yielding one connected polygon for each
 * shell in index order.
 */
using System.Collections.Generic;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation {
  internal class MultipolyZerlegung {
    public static IEnumerable<PolygonF> Zerlegen(PolyPolygonF pp) {
      for (int i = 0; i < pp.ShellCount; ++i) {
        var part = pp.get_Shells(i);
        yield return part.ConnectedPolygon;
      }
    }
  }
}
