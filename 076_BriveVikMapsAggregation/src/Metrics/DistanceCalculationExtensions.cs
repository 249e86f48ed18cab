using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Metrics {
	/// <summary>
	/// Erweiterungsmethoden für IDistanceCalculation, z.B. der Gebietsschwerpunkt
	/// </summary>
	public static class DistanceCalculationExtensions {

		/// <summary>
		/// Berechnet den Pseudoschwerpunkt eines Gebietes(falls Punkte vorhanden sind, ansonsten den
		/// Centroid).
		/// </summary>
		/// <param name="steps">Anzahl der zu betrachtenden Punkte pro Dimension innerhalb der Bounding Box 
		/// des Gebietes</param>
		public static PointF GetPseudoSchwerpunkt(this IDistanceCalculation dc, PolyPolygonF poly, int steps = 10) {
			if (poly == null || poly.IsEmpty) {
				return PointF.Empty;
			}

			var rc = poly.BoundingBox;
			// The loops run to steps inclusive, so up to (steps+1)² points are tested; with steps
			// = 10 that is 121 grid points, the capacity is only a starting size.
			var pts = new List<WeightedPoint>(steps * steps);
			for (int x = 0; x <= steps; x++) {
				var xr = rc.Left + (rc.Width * x) / steps;
				for (int y = 0; y <= steps; y++) {

					var yr = rc.Top + (rc.Height * y) / steps;

					var ptr = new PointF(xr, yr);
					if (poly.Contains(ptr)) {
						pts.Add(new WeightedPoint() { Point = ptr });
					}
				}
			}

			var pt = PointF.Empty;

			// Two or fewer grid hits, as with thin or small areas, are too few for a sampled
			// centroid, so the area-weighted polygon centroids are used instead.
			if (pts.Count > 2) {
				pt = dc.CalcWeightedCentroid(pts);
			} else {
				pt = dc.InternalGetPseudoSchwerpunktFallback(poly);
			}

			return pt;
		}

		private static PointF InternalGetPseudoSchwerpunktFallback(this IDistanceCalculation dc, PolyPolygonF poly) {
			var pts = new List<WeightedPoint>();
			foreach (PolygonF polygon in poly.Polygons) {
				// Each polygon counts by its area, so a large part pulls the result more than a
				// small one.
				pts.Add(new WeightedPoint() { Point = polygon.Centroid, Weight = polygon.Area });
			}
			var pt = dc.CalcWeightedCentroid(pts);
			return pt;
		}
	}
}
