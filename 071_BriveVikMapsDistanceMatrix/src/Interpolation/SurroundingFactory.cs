/*
 * Chooses, from candidate points with known positions, the points that surround a target
 * coordinate. GetSurrounding computes each candidate's squared distance once and then tries the
 * strategies in order: a nearest-point result for an exact coordinate match, a four-point set with
 * one point per quadrant, a three-point triangle around the target, and, if allowed, the single
 * nearest point. The first that succeeds is returned, otherwise null. The factory holds no state
 * and is reached through the Instance singleton.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace BriveVik.Maps.DistanceMatrix.Interpolation
{
    internal class SurroundingFactory
    {
        public static SurroundingFactory Instance { get; private set; } = new SurroundingFactory();

        class _BestEntry
        {
            public ICoordinateReference Entry { get; set; }
            public double Distance { get; set; }
        }

        class _EntryWithDistance
        {
            public ICoordinateReference Entry { get; set; }
            public double Distance { get; set; }
        }

        private SurroundingFactory()
        {
        }

        /// <summary>
        /// Returns the quadrant of cGefunden around cMitte: 0 above-right, 1 below-right, 2
        /// below-left and 3 above-left. Equal latitude counts as below and equal longitude as left,
        /// so every point falls into one sector.
        /// </summary>
        private static int GetSector(Coordinate cMitte, Coordinate cGefunden)
        {
            bool oben = cGefunden.Lat > cMitte.Lat;
            bool rechts = cGefunden.Lon > cMitte.Lon;
            if (oben && rechts) return 0;
            if (!oben && rechts) return 1;
            if (!oben && !rechts) return 2;
            return 3;
        }

        public ISurroundingCoordinates GetSurrounding(Coordinate c, IEnumerable<ICoordinateReference> entries, bool allowNearesPointSurrounding)
        {
            // ToArray materializes the distances so that the later passes reuse them instead of
            // enumerating the input again.
            var entryes = entries.Select(_e => new _EntryWithDistance { Entry = _e, Distance = c.SquareDistanceTo(_e.Coordinate) }).ToArray();
            // An exact match goes straight to the nearest point, so the four- and three-point
            // searches never run on a coordinate that equals a candidate.
            if (IsExactCoordinateMatch(c, entryes))
            {
                return GetNearestPointSurrounding(c, entryes);
            }

            var tmp = GetFourPointSurrounding(c, entryes);
            if (tmp != null)
                return tmp;

            tmp = GetThreePointSurrounding(c, entryes);
            if (tmp != null)
                return tmp;

            if (allowNearesPointSurrounding)
            {
                var tmp2 = GetNearestPointSurrounding(c, entryes);
                return tmp2;
            }

            // Empty input ends here or at the nearest-point call with null, because no strategy
            // finds a point.
            return null;
        }

        private bool IsExactCoordinateMatch(Coordinate c, IEnumerable<_EntryWithDistance> entries)
        {
            return entries.Any(_ewd => c == _ewd.Entry.Coordinate);
        }

        /// <summary>
        /// Keeps the closest candidate in each quadrant and returns null if any quadrant is empty
        /// or if MultiPointSurrounding.CanUseFor rejects the four points.
        /// </summary>
        private MultiPointSurrounding GetFourPointSurrounding(Coordinate c, IEnumerable<_EntryWithDistance> entries)
        {
            var bestEntries = new _BestEntry[4];

            foreach (var curEntry in entries)
            {
                if (c == curEntry.Entry.Coordinate)
                    return null;

                int idxSector = SurroundingFactory.GetSector(c, curEntry.Entry.Coordinate);
                var be = bestEntries[idxSector];
                // The negated greater-than lets a later candidate at an equal distance replace the
                // stored one.
                if (be == null || !(curEntry.Distance > be.Distance))
                {
                    be = new _BestEntry { Entry = curEntry.Entry, Distance = curEntry.Distance };
                    bestEntries[idxSector] = be;
                }
            }

            var surList = new SurroundingCoordiante[4];
            for (int i = 0; i < 4; i++)
            {
                var be = bestEntries[i];
                if (be?.Entry == null)
                    return null;

                surList[i] = new SurroundingCoordiante();
                surList[i].PointIndex = be.Entry.Index;
                surList[i].Coordinate = be.Entry.Coordinate;
                surList[i].Distance = be.Distance;
            }

            var surrounding = new MultiPointSurrounding(surList);
            if (!surrounding.CanUseFor(c))
                return null;

            return surrounding;
        }

        /// <summary>
        /// Builds a triangle. p1 is the closest candidate and p2 a candidate roughly opposite p1 as
        /// seen from c. p3 is the closest remaining candidate for which c has the same GetSide
        /// result on the edges p2-p3 and p3-p1 as on p1-p2.
        /// </summary>
        private MultiPointSurrounding GetThreePointSurrounding(Coordinate c, IEnumerable<_EntryWithDistance> entries)
        {
            _BestEntry best1 = null;
            foreach (var curEntry in entries)
            {
                if (curEntry.Entry.Coordinate == c)
                    return null;
                if (best1 == null || curEntry.Distance < best1.Distance)
                    best1 = new _BestEntry { Entry = curEntry.Entry, Distance = curEntry.Distance };
            }
            if (best1 == null)
                return null;

            var eckPunkte = new _BestEntry[3];
            var p1 = best1.Entry.Coordinate;
            eckPunkte[0] = best1;

            _BestEntry best2 = null;
            double score2 = Double.MaxValue;
            foreach (var curEntry in entries)
            {
                if (curEntry.Entry == best1.Entry)
                    continue;
                if (c == p1)
                {
                    LtDebug.Assert(false);
                    continue;
                }
                double angle = Coordinate.GetAngleQuick(p1, c, curEntry.Entry.Coordinate);
                // Candidates are skipped when the angle GetAngleQuick gives for p1, c and the
                // candidate is below 120 in magnitude.
                if (Math.Abs(angle) < 120d)
                    continue;

                double anglediff = Math.Abs(180.0 - Math.Abs(angle));
                // The score trades squared distance against the angle's deviation from 180.
                // Distance 4 at angle 170 scores 40 and distance 9 at angle 178 scores 18, so the
                // farther but straighter point wins.
                double score = curEntry.Distance * anglediff;
                if (best2 == null || score < score2)
                {
                    best2 = new _BestEntry { Entry = curEntry.Entry, Distance = curEntry.Distance };
                    score2 = score;
                }
            }
            if (best2 == null)
                return null;

            var p2 = best2.Entry.Coordinate;
            eckPunkte[1] = best2;

            // The side c lies on relative to p1-p2 is the reference that the third point's two
            // edges must match.
            int side = Coordinate.GetSide(p1, p2, c);

            _BestEntry best3 = null;
            foreach (var curEntry in entries)
            {
                if (curEntry.Entry == best1.Entry || curEntry.Entry == best2.Entry)
                    continue;
                int side2 = Coordinate.GetSide(p2, curEntry.Entry.Coordinate, c);
                if (side2 != side)
                    continue;
                int side3 = Coordinate.GetSide(curEntry.Entry.Coordinate, p1, c);
                if (side3 != side)
                    continue;

                // Among valid third points the closest wins, and the strict less-than keeps the
                // first one on ties.
                if (best3 == null || curEntry.Distance < best3.Distance)
                    best3 = new _BestEntry { Entry = curEntry.Entry, Distance = curEntry.Distance };
            }
            if (best3 == null)
                return null;

            eckPunkte[2] = best3;


            var list = new SurroundingCoordiante[3];
            for (int i = 0; i < eckPunkte.Length; i++)
            {
                if (eckPunkte[i]?.Entry == null)
                    throw new Exception("Das kann nicht sein!");

                list[i] = new SurroundingCoordiante();
                list[i].PointIndex = eckPunkte[i].Entry.Index;
                list[i].Coordinate = eckPunkte[i].Entry.Coordinate;
                list[i].Distance = eckPunkte[i].Distance;
            }

            var surrounding = new MultiPointSurrounding(list);
            LtDebug.Assert(surrounding.CanUseFor(c));
            return surrounding;
        }

        /// <summary>
        /// Public entry for callers that hold plain references; it computes the squared distances
        /// and passes them to the private overload.
        /// </summary>
        public NearestPointSurrounding GetNearestPointSurrounding(Coordinate c, IEnumerable<ICoordinateReference> entries)
        {
            var entryes = entries.Select(_e => new _EntryWithDistance { Entry = _e, Distance = c.SquareDistanceTo(_e.Coordinate) }).ToArray();
            return GetNearestPointSurrounding(c, entryes);
        }

        /// <summary>
        /// Returns the single closest candidate, the first one on ties, or null when there are no
        /// candidates.
        /// </summary>
        private NearestPointSurrounding GetNearestPointSurrounding(Coordinate c, IEnumerable<_EntryWithDistance> entries)
        {
            SurroundingCoordiante best = null;

            foreach (var curEntry in entries)
            {
                double score = curEntry.Distance;
                if (best == null || score < best.Distance)
                {
                    best = new SurroundingCoordiante();
                    best.PointIndex = curEntry.Entry.Index;
                    best.Coordinate = curEntry.Entry.Coordinate;
                    best.Distance = score;
                }
            }
            if (best != null)
                return new NearestPointSurrounding(best);
            return null;
        }
    }
}
