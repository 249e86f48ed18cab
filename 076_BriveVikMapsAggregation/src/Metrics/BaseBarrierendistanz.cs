/*
 * Wraps another distance calculation and lengthens its distances when barrier polylines lie
 * between the two points. AddBarrieren fills a barrier list that both distance methods read, so
 * barriers added later affect later calls. Normierungsfaktor, MeterPerCoord and the centroid
 * calculation are passed through to the wrapped calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Metrics.Internal;
using BriveVik.Maps.Providers;


namespace BriveVik.Maps.Aggregation.Metrics {
	public class BaseBarrierendistanz : IDistanceCalculation, INeedsMeterPerCoord {

		private List<CDmVgOptimierungBarriere> Barrieren { get; set; } = new List<CDmVgOptimierungBarriere>();

		/// <summary>
		/// Rejects a null base because every member delegates to it.
		/// </summary>
		protected BaseBarrierendistanz(IDistanceCalculation baseDistanceCalculation) {
			if (baseDistanceCalculation == null) {
				throw new ArgumentNullException(nameof(baseDistanceCalculation));
			}
			BasisDistanz = baseDistanceCalculation;
		}

		private IDistanceCalculation BasisDistanz { get; set; }

		public float Normierungsfaktor {
			get {
				return BasisDistanz.Normierungsfaktor;
			}
			set {
				BasisDistanz.Normierungsfaktor = value;
			}
		}

		public double MeterPerCoord {
			get {
				var meteresk = BasisDistanz as INeedsMeterPerCoord;
				if (meteresk != null) {
					return meteresk.MeterPerCoord;
				} else {
					// Falls back to 1 when the base calculation does not use meters per
					// coordinate; the setter then ignores the value.
					return 1.0f;
				}
			}
			set {
				var meteresk = BasisDistanz as INeedsMeterPerCoord;
				if (meteresk != null) {
					meteresk.MeterPerCoord = value;
				}
			}
		}

		public double GetComparableDistance(PointF from, PointF to) {
			var basedist = BasisDistanz.GetComparableDistance(from, to);
			// The factor is clamped to at least 1, so barriers can only lengthen a distance: a
			// base of 5 with intersecting barriers giving factors 3 and 1.5 yields 5 × 3 = 15.
			var bwf = Math.Max(1, GetBarrierenWegverlaengerungsfaktor(from, to));
			var res = basedist * bwf;
			return res;
		}

		public double GetRealDistance(PointF from, PointF to) {
			var basedist = BasisDistanz.GetRealDistance(from, to);
			var bwf = Math.Max(1, GetBarrierenWegverlaengerungsfaktor(from, to));
			var res = basedist * bwf;
			return res;
		}

		private double GetBarrierenWegverlaengerungsfaktor(PointF fpt1, PointF fpt2) {
			if (Barrieren.Count == 0) {
				return 1.0f;
			}
			// This is the segment's bounding rectangle. Normalize keeps its width and height
			// non-negative when the target point lies left of or above the start point.
			var rect1 = new RectangleF(fpt1.X, fpt1.Y, fpt2.X - fpt1.X, fpt2.Y - fpt1.Y);
			rect1.Normalize();
			var mf = 1.0d;
			// Only barriers that intersect the rectangle are asked for a factor, and the largest
			// one wins.
			for (int n = 0; n < Barrieren.Count(); n++) {
				if (Barrieren[n].IntersectsRect(rect1)) {
					double valmax = Barrieren[n].GetFaktor(fpt1, fpt2);
					mf = Math.Max(valmax, mf);
				}
			}
			return mf;
		}

		public void AddBarrieren(ILogicalBorderLayer ebene) {
			if (ebene == null) {
				return;
			}
			foreach (var o in ebene.Elements) {
				var plb = o as IPolylineBound;
				if (plb != null) {
					// Each polyline of an element's outline becomes its own barrier.
					foreach (PolylineF polyline in plb.Outline.Polylines) {
						var barriere = new CDmVgOptimierungBarriere();
						barriere.Attach(polyline.Points);
						barriere.dHebefaktor = 20.0f;
						Barrieren.Add(barriere);
					}
				}
			}
		}
		#region IDistanceCalculation Member

		public PointF CalcWeightedCentroid(IEnumerable<WeightedPoint> weightedPoints) {
			return BasisDistanz.CalcWeightedCentroid(weightedPoints);
		}

		#endregion



	}


}
