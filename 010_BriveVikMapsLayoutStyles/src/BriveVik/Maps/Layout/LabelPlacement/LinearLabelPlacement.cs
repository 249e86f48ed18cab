/*
 * Computes label positions along the parts of a polyline by spacing candidates at a fixed interval
 * centred on each part, and measures the local direction over a span derived from the font size.
 * Parts are visited longest first and share one ProximityChecker, so a candidate near a label from
 * an earlier part is dropped. Without repetition, only the longest non-empty part is labelled,
 * with a single label at its midpoint unless it is shorter than the minimum feature length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Layout.LabelPlacement {
    /// <summary>
    /// Handles the placement of repaeting labels at a linestring. Can, for example, place repeating labels over a polyline.
    /// </summary>
    public class LinearLabelPlacement {
        /// <summary>
        /// Calculates the label positions along the polylines of a polypolyline.
        /// </summary>
        /// <param name="e">Placement arguments: the options, the style used to calculate the text length for angle calculation, and the styling context.</param>
        /// <param name="polyline">Polypolyline that wants to be labled.</param>
        /// <param name="lineWidthInOutputCoordinates"> The width of the line in mapping coordiantes.</param>
        /// <returns>Enumerable of LabelPosition objects.</returns>
        public IEnumerable<LabelPosition> GetPlacements(LabelPlacementArgs e, Geometry.PolyPolylineF polyline,
       float lineWidthInOutputCoordinates) {
            // Only FollowLine keeps the computed angle; any other mode, including a missing
            // setting that defaults to Horizontal, yields positions with angle 0.
            var bAnschmiegen = (e.Options?.AutoPlacementLocation ?? AutoPlacementLocations.Horizontal) == AutoPlacementLocations.FollowLine;
            var repeat = e.Options?.Repeat ?? 0;
            var bPlaceMultiple = repeat > 0;
            var mindestlänge = e.Options?.MinimumFeatureLength ?? 0;

            // Repeat is converted to output units when a styling context exists, while
            // MinimumFeatureLength is compared with the line length unconverted.
            if (repeat > 0 && e.StylingContext != null) {
                repeat = e.StylingContext.ToOutputSize(repeat, e.Options.Unit);
            }
            var nearestLabels = new Internal.ProximityChecker();

            var fgi = 0f;
            if (e.Style != null) {
                fgi = e.Style.Font.Size;
                if (e.StylingContext != null) {
                    fgi = e.StylingContext.ToOutputSize(fgi, e.Style.Unit);
                }
            }
            // The span for measuring the angle is the font size in output units times the text
            // length, or times 3 without one; a 10-unit font gives 30.
            var lengthForAngleCalculation = fgi * (e.TextLength ?? 3);


            foreach (var pl in polyline.Polylines.OrderByDescending(_pl => _pl.Length)) {
                var votsArray = pl.Points;
                if (votsArray == null || votsArray.Length == 0) {
                    continue;
                }

                foreach (var value in GetPlacementCandidates(
                    votsArray,
                    repeat,
                    mindestlänge,
                    lengthForAngleCalculation,
                    nearestLabels
                )) {
                    if (!bAnschmiegen) {
                        yield return new LabelPosition(value.Position);
                    }
                    else {
                        yield return value;
                    }
                }
                // Reached after the first part that has points, which because of the ordering is
                // the longest non-empty one.
                if (!bPlaceMultiple)
                    break;
            }
        }
        private static IEnumerable<LabelPosition> GetPlacementCandidates(PointF[] ppt,
            float fAbstand,
       float fMindestlänge,
       float fLängeFürWinkelberechnung,

         Internal.ProximityChecker? proxChecker) {
            // ToArray forces the lazy candidate sequence to run while the polyline still exists.
            // It also makes its closing AddPoint calls happen before the next part is processed.
            using (var pl = new Geometry.PolylineF(ppt)) {
                return GetPlacementCandidates(pl, fAbstand, fMindestlänge, fLängeFürWinkelberechnung, proxChecker).ToArray();
            }
        }

        private static IEnumerable<LabelPosition> GetPlacementCandidates(Geometry.PolylineF pl,
            float fAbstand,
            float fMindestlänge,
            float fLängeFürWinkelberechnung,
            Internal.ProximityChecker? proxChecker) {

            var length = pl.Length;
            // Zero spacing means one label: spacing becomes 110% of the length, which falls into
            // the midpoint case below.
            if (fAbstand == 0) {
                fAbstand = (float)length * 1.1f;
            }
            // Centres the sequence. With length 100 and spacing 30, IEEERemainder gives 10 and
            // half of that is 5; since 5 is below 15 it becomes 25, so labels sit at 25, 55 and
            // 85.
            var offsetStart = (float)Math.Abs(Math.IEEERemainder(length, fAbstand) / 2);
            // float.MaxValue makes the relative start exceed 1, so parts shorter than the minimum
            // get no label. A zero-length part gets none either, since the start divided by zero
            // is never below 1.
            if (length < fMindestlänge) {
                offsetStart = float.MaxValue;
            }
            else if (length <= fAbstand) {
                offsetStart = (float)length / 2;
            }
            else if (offsetStart < fAbstand / 2) {
                offsetStart = fAbstand - offsetStart;
            }

            var newDeliveredLabels = new List<LabelPosition>();

            var fCurrentRel = (float)offsetStart / (float)length;
            var fAbstandRel = fAbstand / (float)length;
            var fLängeFürWinkelberechnungHalbRel = fLängeFürWinkelberechnung * 0.5f / (float)length;

            // Positions are walked as fractions of the length. For a span of 30 on length 100, a
            // candidate at 0.25 measures its angle between the points at 0.10 and 0.40, clamped to
            // the ends of the line.
            while (fCurrentRel < 1) {
                var pt = pl.GetPointOnLine(fCurrentRel);
                var pt1 = pl.GetPointOnLine(System.MathEx.ForceInto(fCurrentRel - fLängeFürWinkelberechnungHalbRel, 0, 1));
                var pt2 = pl.GetPointOnLine(System.MathEx.ForceInto(fCurrentRel + fLängeFürWinkelberechnungHalbRel, 0, 1));
                var dRad = 0d;
                // Coincident sample points give no direction, so the angle stays 0.
                if (pt1 != pt2) {
                    using (var lf = new Geometry.LineF(pt1, pt2)) {
                        dRad = lf.Angle;
                    }
                }
                fCurrentRel += fAbstandRel;
                var drawArgs = new LabelPosition(pt, (float)((dRad) * 180 / Math.PI));

                // Checks only against labels registered for earlier parts, since this part's
                // labels are added after the loop; two candidates on the same part never suppress
                // each other.
                if (proxChecker == null
                    || !proxChecker.HasPointNear(drawArgs, fAbstand)) {
                    newDeliveredLabels.Add(drawArgs);
                    yield return drawArgs;
                }
            }
            foreach (var label in newDeliveredLabels) {
                proxChecker?.AddPoint(label);
            }
        }
    }
}
