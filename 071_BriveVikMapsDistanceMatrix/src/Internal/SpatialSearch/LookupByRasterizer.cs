/*
 * Indexes a coordinate list on a grid of cells over a fixed CoordinateRange and returns, for a
 * query coordinate, the points in a growing block of cells around it. CoordinateRasterizer turns a
 * coordinate into integer (lat, lon) cell indices. LookupByRasterizer stores one entry per input
 * coordinate with its array position and cell, sorted by cell so that rows can be found by binary
 * search. Populate must run before any search, and each call replaces the previous contents;
 * GetRisingPointSets then yields point sets from ever larger blocks until the configured search
 * distance is covered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using BriveVik.Maps.DistanceMatrix.Interpolation;

namespace BriveVik.Maps.DistanceMatrix.Internal.SpatialSearch
{
    /// <summary>
    /// Splits a CoordinateRange into equal cells of RasterWidth longitude by RasterHeight latitude,
    /// counted from LonMin and LatMin.
    /// </summary>
    internal class CoordinateRasterizer
    {
        [DebuggerDisplay("({IdxLat},{IdxLon})")]
        public class RasterAdress
        {
            public RasterAdress(int idxLat, int idxLon)
            {
                IdxLat = idxLat;
                IdxLon = idxLon;
            }

            public int IdxLat { get; private set; }
            public int IdxLon { get; private set; }
        }

        /// <summary>
        /// The default cell size is one twentieth of each extent, so the range spans 20 cells per
        /// axis; a longitude extent of 10 gives a RasterWidth of 0.5.
        /// </summary>
        public CoordinateRasterizer(CoordinateRange range)
        {
            Range = range;
            RasterWidth = Range.ExtentLon / 20;
            RasterHeight = Range.ExtentLat / 20;
        }

        public CoordinateRasterizer(CoordinateRange range, double rasterWidth, double rasterHeight)
        {
            Range = range;
            RasterWidth = rasterWidth;
            RasterHeight = rasterHeight;
        }

        public CoordinateRange Range { get; private set; }
        public double RasterWidth { get; private set; }
        public double RasterHeight { get; private set; }

        public RasterAdress Get(Coordinate c)
        {
            c = Range.SnapToRange(c);

            // The index is the floor of the offset divided by the cell size: with LatMin 50 and
            // RasterHeight 0.5, a latitude of 51.3 inside the range gives floor(2.6) = 2.
            int idxLat = (int) Math.Floor((c.Lat - Range.LatMin) / RasterHeight);
            int idxLon = (int)Math.Floor((c.Lon - Range.LonMin) / RasterWidth);

            return new RasterAdress(idxLat, idxLon);
        }

        public CoordinateRange GetRange(RasterAdress a)
        {
            CoordinateRange range = new CoordinateRange();
            range.LatMin = a.IdxLat * RasterHeight + Range.LatMin;
            range.LatMax = range.LatMin + RasterHeight;
            range.LonMin = a.IdxLon * RasterWidth + Range.LonMin;
            range.LonMax = range.LonMin + RasterWidth;
            return range;
        }

        /// <summary>
        /// Covers the cells from IdxLat - searchRangeLat up to IdxLat, and the same for longitude.
        /// For IdxLat 5 and searchRangeLat 2, the latitude span runs from the start of cell 3 to
        /// the end of cell 5.
        /// </summary>
        public CoordinateRange GetRange(RasterAdress a, int searchRangeLat, int searchRangeLon)
        {
            CoordinateRange range = new CoordinateRange();
            range.LatMin = (a.IdxLat - searchRangeLat) * RasterHeight + Range.LatMin;
            range.LatMax = range.LatMin + RasterHeight * (1 + searchRangeLat);
            range.LonMin = (a.IdxLon - searchRangeLon) * RasterWidth + Range.LonMin;
            range.LonMax = range.LonMin + RasterWidth * (1 + searchRangeLon);
            return range;
        }
    }

    internal class LookupByRasterizer
    {
        [DebuggerDisplay("Index={Index}, Adress={Adress}, Coordinate={Coordinate}")]
        class _Entry : ICoordinateReference
        {
            public CoordinateRasterizer.RasterAdress Adress { get; set; }
            public Coordinate Coordinate { get; set; }
            public int Index { get; set; }
        }
        /// <summary>
        /// Orders entries by latitude cell and then by longitude cell, so each latitude row is one
        /// contiguous run sorted by longitude; the binary searches below depend on this order.
        /// </summary>
        class EntriesComparer : IComparer<_Entry>
        {
            public static EntriesComparer Instance { get; private set; } = new EntriesComparer();

            public int Compare(_Entry e1, _Entry e2)
            {
                int cmp = e1.Adress.IdxLat.CompareTo(e2.Adress.IdxLat);
                if (cmp != 0)
                    return cmp;

                int cmp2 = e1.Adress.IdxLon.CompareTo(e2.Adress.IdxLon);

                return cmp2;
            }
        }

        /// <summary>
        /// Holds inclusive cell index bounds. GetForMidpoint widens a centre cell by the given
        /// counts each way, so centre (4,7) with 1 and 1 gives rows 3 to 5 and columns 6 to 8.
        /// </summary>
        class SearchAdressRange
        {
            public int LatIdxMin { get; set; }
            public int LatIdxMax { get; set; }
            public int LonIdxMin { get; set; }
            public int LonIdxMax { get; set; }

            public static SearchAdressRange GetForMidpoint(int idxLat, int idxLon, int inflateLat, int inflateLon)
            {
                SearchAdressRange range = new SearchAdressRange();
                range.LatIdxMin = idxLat - inflateLat;
                range.LatIdxMax = idxLat + inflateLat;
                range.LonIdxMin = idxLon - inflateLon;
                range.LonIdxMax = idxLon + inflateLon;

                return range;
            }
        }

        List<_Entry> Lookup { get; set; } = new List<_Entry>();

        public LookupByRasterizer(CoordinateRange range)
        {
            Rasterizer = new CoordinateRasterizer(range);
            MaxLonSearchDistance = Rasterizer.RasterWidth * 1.2;
            MaxLatSearchDistance = Rasterizer.RasterHeight * 1.2;
        }

        public LookupByRasterizer(CoordinateRange range, double rasterWidth, double rasterHeight, double searchLonRange, double searchLatRange)
        {
            Rasterizer = new CoordinateRasterizer(range, rasterWidth, rasterHeight);
            MaxLonSearchDistance = searchLonRange;
            MaxLatSearchDistance = searchLatRange;
        }

        public double MaxLonSearchDistance { get; set; }
        public double MaxLatSearchDistance { get; set; }

        private int MaxLonSearchIndexWidth
        {
            get
            {
                return (int)Math.Ceiling(MaxLonSearchDistance / Rasterizer.RasterWidth);
            }
        }

        private int MaxLatSearchIndexWidth
        {
            get
            {
                return (int)Math.Ceiling(MaxLatSearchDistance / Rasterizer.RasterHeight);
            }
        }

        public void Populate(Coordinate[] coordinates)
        {
            Lookup.Clear();

            for (int i = 0; i < coordinates.Length; i++)
            {
                _Entry e = new _Entry();
                e.Coordinate = coordinates[i];
                e.Index = i;
                e.Adress = Rasterizer.Get(e.Coordinate);
                Lookup.Add(e);
            }

            // The sort is required because both GetEntriesAt overloads binary-search Lookup with
            // EntriesComparer.
            Lookup.Sort(EntriesComparer.Instance);
        }

        /// <summary>
        /// Yields every entry in exactly one cell, or nothing if that cell is empty.
        /// </summary>
        private IEnumerable<_Entry> GetEntriesAt(CoordinateRasterizer.RasterAdress adress)
        {
            _Entry spot = new _Entry { Adress = adress };

            int idx = Lookup.BinarySearch(spot, EntriesComparer.Instance);

            if (idx < 0)
                yield break;

            // BinarySearch may land on any of several equal entries, so the index steps back to
            // the first one before the run is yielded.
            while (idx > 0 && EntriesComparer.Instance.Compare(spot, Lookup[idx - 1]) == 0)
                idx -= 1;

            while (idx < Lookup.Count && EntriesComparer.Instance.Compare(spot, Lookup[idx]) == 0)
                yield return Lookup[idx++];
        }

        /// <summary>
        /// Yields the entries whose cells fall inside the inclusive range, one latitude row at a
        /// time; row indices below 0 are skipped.
        /// </summary>
        private IEnumerable<_Entry> GetEntriesAt(SearchAdressRange serachRange)
        {
            int latIdx = Math.Max(0, serachRange.LatIdxMin);
            while(latIdx <= serachRange.LatIdxMax)
            {
                var searchAdress = new CoordinateRasterizer.RasterAdress(latIdx++, serachRange.LonIdxMin);
                _Entry spot = new _Entry { Adress = searchAdress };

                // Searching for (row, LonIdxMin) gives either a match or, through the bitwise
                // complement, the insertion point where that cell would sit.
                int idx = Lookup.BinarySearch(spot, EntriesComparer.Instance);
                if (idx < 0)
                    idx = ~idx;

                // Skips the row when neither the entry at the insertion point nor the one just
                // before it exists with a longitude index at or below LonIdxMax.
                if (idx >= Lookup.Count || Lookup[idx].Adress.IdxLon > serachRange.LonIdxMax)
                {
                    if (idx == 0 || Lookup[idx - 1].Adress.IdxLon > serachRange.LonIdxMax)
                        continue;
                }

                // Walks back over earlier entries of the same row that are still at or above
                // LonIdxMin, because the search may hit the middle of a run.
                while (idx > 0 && Lookup[idx - 1].Adress.IdxLon >= serachRange.LonIdxMin && Lookup[idx - 1].Adress.IdxLat == searchAdress.IdxLat)
                    idx -= 1;

                // The row check ends the scan at the next latitude row, so entries are yielded
                // only from the row being searched.
                while (idx < Lookup.Count && Lookup[idx].Adress.IdxLon <= serachRange.LonIdxMax && Lookup[idx].Adress.IdxLat == searchAdress.IdxLat)
                    yield return Lookup[idx++];
            }

        }

        /// <summary>
        /// The sequence is lazy. Each step widens the block by one cell in every direction around
        /// the cell of c and queries again from scratch, so points from earlier blocks appear
        /// again. With the default 1.2-cell reach (a max width of 2), the first result covers 3 x 3
        /// cells with IsMaximum false, and the second covers 5 x 5 with IsMaximum true, after which
        /// the sequence ends. Callers may stop early once a set is enough.
        /// </summary>
        public IEnumerable<RisingPointSetResult> GetRisingPointSets(Coordinate c)
        {
            var adr = Rasterizer.Get(c);
            int searchRangeLat = 1;
            int searchRangeLon = 1;
            while (true)
            {
                bool letzterVersuch = (searchRangeLat >= MaxLatSearchIndexWidth) && (searchRangeLon >= MaxLonSearchIndexWidth);

                var range = SearchAdressRange.GetForMidpoint(adr.IdxLat, adr.IdxLon, searchRangeLon, searchRangeLat);

                RisingPointSetResult res = new RisingPointSetResult(GetEntriesAt(range).ToArray(), letzterVersuch);
                yield return res;
                if (letzterVersuch)
                    break;

                searchRangeLat++;
                searchRangeLon++;
            }
        }

        /// <summary>
        /// Holds the points found in one search block; IsMaximum tells the caller that no wider
        /// block will follow.
        /// </summary>
        public class RisingPointSetResult
        {
            public RisingPointSetResult(ICoordinateReference[] pointSet, bool isMaximum)
            {
                PointSet = pointSet;
                IsMaximum = isMaximum;
            }

            public ICoordinateReference[] PointSet { get; private set; }
            public bool IsMaximum { get; private set; }
        }

        private CoordinateRasterizer Rasterizer { get; set; }
    }
}
