/*
 * Connects a distance matrix file to the distance-calculation interfaces. Points arrive as PointF
 * in the structure's spatial reference. In Preproject mode the matrix coordinates are converted
 * into that reference once, when the set loads. In AtRequest mode each request point is projected
 * to WGS84 instead. The DistanceMatrixSet is loaded lazily on first use and shared by plain
 * lookups, batch contexts and centroid calculation. Counters and a stopwatch collect the figures
 * that DumpStatistics writes to the trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Metrics;
using System.Diagnostics;
using BriveVik.Maps.DistanceMatrix;
using BriveVik.Maps.DistanceMatrix.Model;
using BriveVik.Projection;
using System.IO;
using BriveVik.Easymap.App;
using BriveVik.Common.Interfaces;
using BriveVik.Maps.Aggregation.Metrics.LicenseHints;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.Maps.Analysis.Common.Converters.Transportation;
using System.Windows.Forms;
using BriveVik.Easymap.Aggregation.Properties;
using CacheOptions = BriveVik.Maps.Aggregation.Metrics.CacheOptions;

namespace BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.Metrics
{
    class DistanceMatrixMetrics : IDistanceCalculationBatch, IDistanceCalculation, IDebugDumpStatistics
    {
		/// <summary>
		/// Stays null until the first access to DistanceMatrixSet loads the file.
		/// </summary>
		DistanceMatrixSet _distanceMatrixSet;
		BriveVik.Projection.Projection _toWgs84;
		/// <summary>
		/// Set when loading threw. From then on the getter returns the current value (null after a
		/// failed load) without trying the file again.
		/// </summary>
		bool _inError;

		/// <summary>
		/// Uses double-checked locking. The unlocked test is the fast path, and the test inside the
		/// lock keeps a second thread from loading the file again.
		/// </summary>
		DistanceMatrixSet DistanceMatrixSet
        {
            get {
				if ((_distanceMatrixSet != null) || (_inError)) {
					return _distanceMatrixSet;
				}
				try {
					lock (sync) {
						if ((_distanceMatrixSet != null) || (_inError)) {
							return _distanceMatrixSet;
						}
						CoordinateTransformation coordinateTransformation = null;
						// A transformation is installed only for Preproject mode with a
						// non-identity projection. The matrix coordinates are then converted out
						// of WGS84, so requests can stay in the structure's reference.
						if ((ToWgs84 != null) && (!ToWgs84.IsIdentity) && (ProjectionMode == ProjectionModes.Preproject))
						{
							coordinateTransformation = FromWgs84CoordinateTransform;
						}
						// The extension picks the loader, compared case-insensitively. With any
						// other extension the field stays null and no error is flagged, so the
						// next access tries again.
						string extension = Path.GetExtension(this.Filename);
						if (String.Equals(extension, ".json", StringComparison.CurrentCultureIgnoreCase)) {
							DistanceMatrixSet dms = new DistanceMatrixSet();
							dms.Load(this.Filename, Content.Duration);
							dms.CoordinateTransformation = coordinateTransformation;
							_distanceMatrixSet = dms;
						} else if (String.Equals(extension, ".dmx", StringComparison.CurrentCultureIgnoreCase)) {
							DistanceMatrixSet dms = DistanceMatrixSet.FromSingleMatrix(this.Filename, coordinateTransformation);
							_distanceMatrixSet = dms;
						}
					}
				} catch (Exception)
				{
					_inError = true;
					throw;
				}
				return _distanceMatrixSet;
			}
        }

        /// <summary>
        /// Maps WGS84 coordinates into the structure's reference. Lon becomes X and Lat becomes Y,
        /// passing through float precision, and Retransform is applied. Each converted point adds
        /// one to Projections.
        /// </summary>
        private Coordinate[] FromWgs84CoordinateTransform(Coordinate[] cs)
        {
			if ((ToWgs84 == null) || ToWgs84.IsIdentity)
			{
				return cs;
			}
			PointF[] points = cs.Select(_cs => new PointF((float)_cs.Lon, (float)_cs.Lat)).ToArray();
			points = ToWgs84.Retransform(points);
			Coordinate[] rcs = points.Select(_fpt => new Coordinate(_fpt.Y, _fpt.X)).ToArray();

			Projections += points.Length;
			return rcs;
		}

		public string Filename { get; private set; }

		public SpatialReference SpatialReference { get; private set; }

		public ProjectionModes ProjectionMode { get; set; }

		BriveVik.Projection.Projection ToWgs84
		{
			get
			{
				if ((SpatialReference == null) || (_toWgs84 != null)) {
					return _toWgs84;
				}
				// Fetched once from ProjectionCache and kept in _toWgs84. It stays null while
				// SpatialReference is null.
				_toWgs84 = ProjectionCache.Instance.Get(this.SpatialReference, BriveVik.Projection.SpatialReference.LatLonWGS84);
				return _toWgs84;
			}
		}

		/// <summary>
		/// Guards only the lazy load of the matrix set.
		/// </summary>
		object sync = new object();
		/// <summary>
		/// Accumulates across all requests. It is started and stopped around each lookup.
		/// </summary>
		Stopwatch _stopwatch = new Stopwatch();

		/// <summary>
		/// Divides real distances in GetComparableDistance. For example, 1200 with a factor of 2
		/// gives 600, and the default of 1 leaves distances unchanged.
		/// </summary>
		public float Normierungsfaktor { get; set; } = 1;
		/// <summary>
		/// Checks the arguments up front, but the file is not read until the matrix set is first
		/// needed.
		/// </summary>
		public DistanceMatrixMetrics(string filename, SpatialReference spatialReference, ProjectionModes projectionMode = ProjectionModes.Preproject)
        {
			if (filename == null)
			{
				throw new ArgumentNullException("filename");
			}
			if (!File.Exists(filename))
			{
				throw new ArgumentException("Diese Datei existiert nicht.", "filename");
			}
			if (spatialReference == null)
			{
				throw new ArgumentNullException("spatialReference");
			}
			this.Filename = filename;
			this.SpatialReference = spatialReference;
			this.ProjectionMode = projectionMode;
		}

		public double GetComparableDistance(PointF from, PointF to)
		{
			return this.GetComparableDistance(from, to, null);
		}

		public int Requests { get; private set;}

		public int Projections { get; private set; }

		public float ElapsedSeconds
		{
			// The stopwatch runs during each distance lookup in GetRealDistance.
			get { return (float)(_stopwatch.ElapsedMilliseconds / 1000d); }
		}

		/// <summary>
		/// Reading DistanceMatrixSet here can trigger the load. The cache ratio is a percentage, so
		/// 30 cached lookups out of 120 gives 25 %.
		/// </summary>
		public void DumpStatistics()
		{
			Trace.TraceInformation("**Statistik für DistanceMatrixMetrics ************************************");
			Trace.TraceInformation(String.Format("Requests: {0}", Requests));
			Trace.TraceInformation(String.Format("Projektionen: {0}", Projections));
			Trace.TraceInformation(String.Format("Benötigte Punkt-Lookups: {0}", this.DistanceMatrixSet?.AllPointLookups ?? 0));
			if (this.DistanceMatrixSet != null) {
				Trace.TraceInformation(String.Format("Davon: Gecachte Punkt-Lookups: {0} ({1} %)", this.DistanceMatrixSet.CachedPointLookups, 100.0 * this.DistanceMatrixSet.CachedPointLookups / this.DistanceMatrixSet.AllPointLookups));
			}
			Trace.TraceInformation(String.Format("Verstrichene Zeit: {0}", this.ElapsedSeconds));
			Trace.TraceInformation(String.Format("ms pro Request: {0}", _stopwatch.ElapsedMilliseconds/(float)Requests));

			Trace.TraceInformation("***************************************************************************");
		}

		public double GetRealDistance(PointF from, PointF to)
		{
			return this.GetRealDistance(from, to, null);
		}

		/// <summary>
		/// Converts the cache options to the matrix library's enum by cast. The set's context is
		/// wrapped so that callers see only the aggregation interface.
		/// </summary>
		public IDistanceCalculationBatchContext CreateBatchContext(CacheOptions cacheOptions)
		{
			return new BatchContextWrapper(this.DistanceMatrixSet.CreateDistanceMatrixSetBatchContext((BriveVik.Maps.DistanceMatrix.CacheOptions)cacheOptions));
		}

		public double GetComparableDistance(PointF from, PointF to, IDistanceCalculationBatchContext batchContext)
		{
			var d = this.GetRealDistance(from, to, batchContext);
			d /= Normierungsfaktor;
			return d;
		}

		[DebuggerDisplay("BatchContextWrapper BatchContext={BatchContext}")]
		class BatchContextWrapper : IDistanceCalculationBatchContext
        {
            public BatchContextWrapper(DistanceMatrixSetBatchContext batchContext)
            {
				if (batchContext == null)
				{
					throw new ArgumentNullException();
				}
				this.BatchContext = batchContext;
            }

            public DistanceMatrixSetBatchContext BatchContext { get; private set; }

            /// <summary>
            /// Casts the library's cache options back to the aggregation enum.
            /// </summary>
            CacheOptions IDistanceCalculationBatchContext.GetCacheOptions()
            {
                return (CacheOptions)BatchContext.CacheOptions;
            }
        }

        /// <summary>
        /// A non-null batchContext must come from CreateBatchContext, otherwise the cast fails.
        /// Projections grows by one per request here, not by one per point.
        /// </summary>
        public double GetRealDistance(PointF from, PointF to, IDistanceCalculationBatchContext batchContext)
        {
            DistanceMatrixSetBatchContext dmsBatchContext = null;
			if (batchContext != null) {
				dmsBatchContext = ((BatchContextWrapper)batchContext).BatchContext;
			}
			if ((this.ProjectionMode == ProjectionModes.AtRequest) && (ToWgs84 != null)) {
				from = ToWgs84.Transform(from);
				to = ToWgs84.Transform(to);
				Projections++;
			}

			Requests++;

			double dist;
			// The stopwatch covers only the matrix lookup, not the projection above it.
			_stopwatch.Start();
			try {
				// Coordinate takes latitude first, so Y comes before X.
				dist = DistanceMatrixSet.GetDistance(new Coordinate(from.Y, from.X), new Coordinate(to.Y, to.X), dmsBatchContext);
			} finally {
				_stopwatch.Stop();
			}
			return dist;
		}




		/// <summary>
		/// In AtRequest mode the weighted points are projected to WGS84 lazily, while GetCentroid
		/// enumerates them. The centroid is then projected back into the structure's reference.
		/// </summary>
		public PointF CalcWeightedCentroid(IEnumerable<WeightedPoint> weightedPoints)
		{
			bool atRequest = (this.ProjectionMode == ProjectionModes.AtRequest) && (ToWgs84 != null) && !ToWgs84.IsIdentity;
			var wcs = weightedPoints.Select(_wp => {
				PointF p = atRequest ? ToWgs84.Transform(_wp.Point) : _wp.Point;
				return new WeightedCoordinate(new Coordinate(p.Y, p.X), _wp.Weight);
			});
			Coordinate c = DistanceMatrixSet.GetCentroid(wcs);
			PointF result = new PointF((float)c.Lon, (float)c.Lat);
			if (atRequest) {
				result = ToWgs84.Retransform(new PointF[] { result })[0];
			}
			return result;
		}
	}
}
