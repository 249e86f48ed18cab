/*
 * Chooses among several precomputed distance matrices, each tied to a coordinate range, and
 * answers distance, snapping and centroid queries by passing them to the one that fits best. A set
 * is filled either by Load, which reads a JSON output description and keeps only the matrices of
 * one content kind, or by FromSingleMatrix, which derives the range from the file's own
 * coordinates. Each private entry reads its matrix file lazily on first use, under a per-entry
 * lock, and a failed load marks that entry as in error for good. The coordinate transformation is
 * shared: setting it on the set pushes it into every entry, and the entry then transforms or drops
 * its loaded matrix. Batch contexts let a caller reuse per-matrix caches across many GetDistance
 * calls.
 */
using BriveVik.Maps.DistanceMatrix.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace BriveVik.Maps.DistanceMatrix
{
    [DebuggerDisplay("DistanceMatrixSet AvailableMatricesCount={AvailableMatrices.Count}")]
    public class DistanceMatrixSet
    {
        /// <summary>
        /// Entries in load order. GetBestFittingMatrix scans all of them on every query, and Load
        /// replaces the whole list.
        /// </summary>
        private List<DistanceMatrixSet._Entry> AvailableMatrices { get; set; } = new List<DistanceMatrixSet._Entry>();

        private CoordinateTransformation _coordinateTransformation = null;

        public DistanceMatrixSet()
        {
        }

        public static DistanceMatrixSet FromSingleMatrix(string filename)
        {
            return FromSingleMatrix(filename, null);
        }

        /// <summary>
        /// Loads the file once to learn its coordinates and returns null if that load fails. It
        /// then sets the description's range to their bounding box; for example, points at
        /// latitudes 47.1 and 48.3 give LatMin 47.1 and LatMax 48.3.
        /// </summary>
        public static DistanceMatrixSet FromSingleMatrix(string filename, CoordinateTransformation ct)
        {
            GeneratedDistanceMatrixDescription gdmd = new GeneratedDistanceMatrixDescription();
            gdmd.Filename = filename;

            var entry = new DistanceMatrixSet._Entry(gdmd);
            entry.CoordinateTransformation = ct;
            entry.EnsureLoad();
            if (entry.InError)
            {
                return null;
            }

            var coords = entry.Matrix.Coordinates;
            CoordinateRange range = new CoordinateRange();
            range.LatMin = coords.Select(_c => _c.Lat).Min();
            range.LatMax = coords.Select(_c => _c.Lat).Max();
            range.LonMin = coords.Select(_c => _c.Lon).Min();
            range.LonMax = coords.Select(_c => _c.Lon).Max();
            // The range must be on the description before the entry below is built, because the
            // _Entry constructor copies Range from its description.
            gdmd.Range = range;

            DistanceMatrixSet dms = new DistanceMatrixSet();
            dms.CoordinateTransformation = ct;
            // The returned set holds a new, unloaded entry for the same description, so the file
            // is read again on the first query.
            dms.AvailableMatrices = new List<DistanceMatrixSet._Entry> { new DistanceMatrixSet._Entry(gdmd) { CoordinateTransformation = ct } };
            return dms;
        }

        /// <summary>
        /// Replaces the current entries with those of the given content kind, and each one takes
        /// the set's current transformation. An entry without its own range falls back to the
        /// creation settings' range; if that is null too, GetBestFittingMatrix skips the entry.
        /// </summary>
        public void Load(string filename, Content contentFilter)
        {
            string json = File.ReadAllText(filename);
            var output = JsonConvert.DeserializeObject<OutputDescription>(json);
            AvailableMatrices = output.DistanceMatrices.Where(_dm => _dm.Content == contentFilter)
                                .Select(_dm => new DistanceMatrixSet._Entry(_dm) { CoordinateTransformation = this.CoordinateTransformation }).ToList();

            foreach (var am in this.AvailableMatrices)
            {
                if (am.Range == null)
                {
                    am.Range = output.CreationSettings.Range;
                }
            }
        }

        /// <summary>
        /// Picks the entry with the smallest latitude extent that contains both points, and if none
        /// contains them, the entry with the largest extent. Example: with extents 2.0 and 0.5 that
        /// both contain the points, 0.5 wins; if neither contains them, 2.0 wins. Once a containing
        /// entry is found, no non-containing entry can replace it. Only the chosen entry is loaded,
        /// and null is returned when none qualifies or its load failed.
        /// </summary>
        private DistanceMatrix GetBestFittingMatrix(Coordinate from, Coordinate to)
        {
            // Das beste Matrix stimmmt mit beiden Punkten überein und ist die kleinste davon. 
            // Wenn es das nicht gibt, ist die beste Matrix die mit der größten Überdeckung der beiden Punkte.
            _Entry bestFittingMatrix = null;
            bool foundBothPointCandidate = false;
            // Because this starts at 0, a non-containing entry needs a positive latitude extent to
            // be picked at all.
            double bestRange = 0;

            foreach (var am in AvailableMatrices)
            {
                if (am.Range == null)
                {
                    continue;
                }

                var range = am.Range.ExtentLat;
                bool thisEntryIsNewBest = false;

                if (am.Range.Contains(from) && am.Range.Contains(to))
                {
                    if (!foundBothPointCandidate || range < bestRange)
                    {
                        thisEntryIsNewBest = true;
                        foundBothPointCandidate = true;
                    }
                }
                else
                {
                    if (!foundBothPointCandidate && range > bestRange)
                    {
                        thisEntryIsNewBest = true;
                    }
                }

                if (thisEntryIsNewBest == true)
                {
                    bestFittingMatrix = am;
                    bestRange = range;
                }
            }

            if (bestFittingMatrix != null)
            {
                bestFittingMatrix.EnsureLoad();
            }

            return bestFittingMatrix?.Matrix;
        }
        /// <summary>
        /// The returned context can be passed to any number of GetDistance calls and collects one
        /// matrix batch context for each matrix used.
        /// </summary>
        public DistanceMatrixSetBatchContext CreateDistanceMatrixSetBatchContext(CacheOptions cacheOptions)
        {
            return new DistanceMatrixSetBatchContext(cacheOptions);
        }

        public double GetDistance(Coordinate from, Coordinate to)
        {
            return GetDistance(from, to, null);
        }

        /// <summary>
        /// Returns positive infinity when no entry fits, so the caller gets an unreachable pair
        /// rather than an exception.
        /// </summary>
        public double GetDistance(Coordinate from, Coordinate to, DistanceMatrixSetBatchContext batchContext)
        {
            DistanceMatrix dateMatrix = GetBestFittingMatrix(from, to);


            if (dateMatrix == null)
            {
                return double.PositiveInfinity;
            }

            DistanceMatrixBatchContext batchContextDm = null;

            if (batchContext != null)
            {
                // Locking the dictionary lets concurrent callers share one set context. Each
                // matrix gets its batch context once, on first use, built with the set context's
                // cache options.
                lock (batchContext.MatrixBatchContexts)
                {
                    if (!batchContext.MatrixBatchContexts.TryGetValue(dateMatrix, out batchContextDm))
                    {
                        batchContextDm = dateMatrix.CreateBatchContext(batchContext.CacheOptions);
                        batchContext.MatrixBatchContexts[dateMatrix] = batchContextDm;
                    }
                }
            }


            double dist = dateMatrix.GetDistance(from, to, batchContextDm);
            return dist;
        }

        /// <summary>
        /// Returns the coordinate that the fitting matrix uses for c, with the matrix chosen using
        /// c2 when it is given. Returns null when no matrix fits.
        /// </summary>
        public Coordinate GetUsedCoordinate(Coordinate c, Coordinate c2 = null)
        {
            var m = this.GetMatrixFor(c, c2);
            if (m == null)
            {
                return null;
            }

            return m.GetUsedCoordinate(c);
        }

        /// <summary>
        /// Without c2 the point is passed as both ends, so the smallest matrix containing c alone
        /// is chosen.
        /// </summary>
        public DistanceMatrix GetMatrixFor(Coordinate c, Coordinate c2 = null)
        {
            DistanceMatrix m = null;
            if (c2 != null)
            {
                m = GetBestFittingMatrix(c, c2);
            }
            else
            {
                m = GetBestFittingMatrix(c, c);
            }

            return m;
        }

        /// <summary>
        /// Enumerating this loads every matrix not yet loaded, and entries whose load failed yield
        /// null.
        /// </summary>
        public IEnumerable<DistanceMatrix> Matrices => AvailableMatrices.Select(_am => { _am.EnsureLoad(); return _am.Matrix; });

        /// <summary>
        /// Ties one matrix file to its range and transformation and loads the matrix only when it
        /// is first needed.
        /// </summary>
        [DebuggerDisplay("DistanceMatrixSet._Entry Description={Description.Filename}, Range={Range}, InError={InError}, Loaded={(Matrix!=null)}")]
        private class _Entry
        {
            public _Entry(GeneratedDistanceMatrixDescription description)
            {
                this.Description = description;
                // Starts from the description's range, which Load may later overwrite with the
                // fallback range.
                this.Range = this.Description.Range;
            }

            public GeneratedDistanceMatrixDescription Description { get; private set; }

            public DistanceMatrix Matrix { get; set; }

            public CoordinateRange Range { get; internal set; }

            private CoordinateTransformation _coordinateTransformation = null;

            private object matrixLoadSync = new object();

            private Guid instanceGuid = System.Guid.NewGuid();

            public bool InError { get; private set; } = false;
            /// <summary>
            /// Double-checked: the unlocked test skips the lock once the matrix is loaded or has
            /// failed, and the test inside stops two threads from loading the same file. Any
            /// exception, including a null result turned into one below, sets InError. Nothing
            /// resets InError, so a failed file is never tried again.
            /// </summary>
            public void EnsureLoad()
            {
                if (Matrix != null || InError)
                {
                    return;
                }

                try
                {
                    lock (this.matrixLoadSync)
                    {
                        if (Matrix != null || InError)
                        {
                            return;
                        }

                        var matrix = DistanceMatrixSerializer.LoadFromFile(this.Description.Filename, this.CoordinateTransformation);
                        if (matrix == null)
                        {
                            throw new InvalidOperationException("LoadFromFile lieferte ein ungültiges Ergebnis.");
                        }

                        this.Matrix = matrix;
                    }
                }
                catch
                {
                    InError = true;
                }
            }

            public CoordinateTransformation CoordinateTransformation
            {
                get => _coordinateTransformation;
                // Example: an entry loaded without a transformation that receives T has its loaded
                // matrix transformed through GetTransformed. An entry that had A and receives B
                // drops its matrix, and EnsureLoad later reads it again from the file with B.
                set
                {
                    bool matrixTransformationIsNeeded = this._coordinateTransformation == null;
                    this._coordinateTransformation = value;
                    if (this.Matrix != null && matrixTransformationIsNeeded)
                    {
                        this.Matrix = DistanceMatrix.GetTransformed(this.Matrix, this.CoordinateTransformation);
                    }
                    else
                    {
                        this.Matrix = null; // Wird beim nächsten Zugriff neu erzeugt.
                    }
                }
            }
        }

        /// <summary>
        /// Also passed on to every entry, so a set loaded before it is assigned transforms its matrices.
        /// </summary>
        public CoordinateTransformation CoordinateTransformation
        {
            get => _coordinateTransformation;
            set
            {
                _coordinateTransformation = value;
                // Entries that already hold this value are skipped, because reassigning a non-null
                // transformation to an entry discards its loaded matrix.
                foreach (var am in this.AvailableMatrices.Where(_am => _am.CoordinateTransformation != value))
                {
                    am.CoordinateTransformation = value;
                }
            }
        }

        /// <summary>
        /// Sums the lookup counters of loaded matrices only, so unloaded or failed entries add
        /// nothing.
        /// </summary>
        public int AllPointLookups => this.AvailableMatrices.Where(_am => _am.Matrix != null).Sum(_am => _am.Matrix.AllPointLookups);
        public int CachedPointLookups => this.AvailableMatrices.Where(_am => _am.Matrix != null).Sum(_am => _am.Matrix.CachedPointLookups);

        public Coordinate GetCentroid(IEnumerable<Coordinate> coordinates)
        {
            return this.GetCentroid(coordinates.Select(_c => new WeightedCoordinate(_c, 1.0)));
        }

        /// <summary>
        /// With exactly one entry the query goes to it whatever its range. Otherwise the corners of
        /// the coordinates' range serve as the two points for GetBestFittingMatrix. Returns null
        /// when no matrix fits or its load failed.
        /// </summary>
        public Coordinate GetCentroid(IEnumerable<WeightedCoordinate> coordinates)
        {
            if (this.AvailableMatrices.Count() == 1)
            {
                this.AvailableMatrices.FirstOrDefault().EnsureLoad();
                return AvailableMatrices.FirstOrDefault().Matrix?.GetCentroid(coordinates);
            }
            CoordinateRange cr = new CoordinateRange();
            cr.Calculate((coordinates.Select(_wc => _wc.Coordinate)));

            var matrix = GetBestFittingMatrix(new Coordinate(cr.LatMin, cr.LonMin), new Coordinate(cr.LatMax, cr.LonMax));
            return matrix?.GetCentroid(coordinates);
        }
    }

    /// <summary>
    /// Created through CreateDistanceMatrixSetBatchContext. It holds the cache options and the
    /// per-matrix contexts that GetDistance fills.
    /// </summary>
    [DebuggerDisplay("DistanceMatrixSetBatchContext CacheOptions={CacheOptions}")]
    public class DistanceMatrixSetBatchContext
    {
        public CacheOptions CacheOptions { get; private set; }

        internal DistanceMatrixSetBatchContext(CacheOptions cacheOptions)
        {
            this.MatrixBatchContexts = new Dictionary<DistanceMatrix, DistanceMatrixBatchContext>();
            this.CacheOptions = cacheOptions;
        }

        /// <summary>
        /// Keyed by matrix instance, and GetDistance locks it on every access.
        /// </summary>
        internal Dictionary<DistanceMatrix, DistanceMatrixBatchContext> MatrixBatchContexts { get; private set; }
    }
}
