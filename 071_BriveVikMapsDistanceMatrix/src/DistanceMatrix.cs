/*
 * Answers distance queries between arbitrary coordinates from a precomputed matrix of metric
 * values between stored points. Each end of a query is mapped to nearby stored points, either a
 * weighted surrounding set or the single nearest point, through a lazily built raster lookup.
 * Matrix entries for those points are then combined, and they are scaled by straight-line ratios
 * where weights alone cannot place the query point. An optional batch context caches the
 * per-coordinate lookups across calls. The nearest-point lookup also drives GetUsedCoordinate and
 * the centroid search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BriveVik.Maps.DistanceMatrix.Interpolation;
using BriveVik.Maps.DistanceMatrix.Internal.SpatialSearch;
using BriveVik.Maps.DistanceMatrix.Model;

namespace BriveVik.Maps.DistanceMatrix
{
	public class DistanceMatrix : IMetricsArrayProperty
	{
		public DistanceMatrix()
		{
			this.UseSurroundings = true;
			
			// The rasterizer is built on first use from Range and Coordinates, so Initialize must
			// run before any distance or centroid query, and a later Initialize does not rebuild
			// it.
			_lookupByRasterizer = new Lazy<LookupByRasterizer>(CreateNewRasterizer);
		}

		public void Initialize(Coordinate[] coordinates, MetricsArray metrics, DistanceMatrixHeader informations)
		{
			if (coordinates == null)
				throw new ArgumentNullException();

			if(metrics == null)
				throw new ArgumentNullException();

			// Metrics and coordinates share indices, so matrix entry [i, j] belongs to
			// Coordinates[i] and Coordinates[j].
			if (metrics.Length != coordinates.Length)
				throw new ArgumentException();

			this.Coordinates = coordinates;
			this.Metrics = metrics;
			this.Range = new CoordinateRange();
			this.Range.Calculate(this.Coordinates);
			this.Informations = informations;
		}

		/// <summary>
		/// The new matrix takes its coordinates from the transformation and reuses the source
		/// metrics and header, and its raster lookup is built from the transformed coordinates.
		/// </summary>
		public static DistanceMatrix GetTransformed(DistanceMatrix mx, CoordinateTransformation ct)
		{
			DistanceMatrix r = new DistanceMatrix();
			r.Initialize(ct(mx.Coordinates), mx.Metrics, mx.Informations);

			return r;
		}

		public bool UseSurroundings { get; set; }

		public Coordinate[] Coordinates { get; private set; }
		private MetricsArray Metrics { get; set; }
		private CoordinateRange Range { get; set; }
		public DistanceMatrixHeader Informations { get; private set; }


		class _IndexWithWeight
		{
			public int Index;
			public double Weight;
		}


		private long GenerationStamp;

		public DistanceMatrixBatchContext CreateBatchContext(CacheOptions cacheOptions)
		{
			var r=new DistanceMatrixBatchContext(cacheOptions);
			r.GenerationStamp = this.GenerationStamp;

			return r;
		}
		

		private LookupByRasterizer LookupByRasterizer { get { return this._lookupByRasterizer.Value; } }
		
		private Lazy<LookupByRasterizer> _lookupByRasterizer;

		/// <summary>
		/// Cells are one thirtieth of the range per axis and the window is three cells; a longitude
		/// extent of 0.6 gives cells of 0.02 and a window of 0.06. A header with positive raster
		/// sizes replaces only the window, setting it to twice those sizes.
		/// </summary>
		private LookupByRasterizer CreateNewRasterizer()
		{
			const int RasterCells = 30;
			const int RasterWindow = 3;

			double rasterLon = this.Range.ExtentLon / RasterCells;
			double windowLon = rasterLon * RasterWindow;
			double rasterLat = this.Range.ExtentLat / RasterCells;
			double windowLat = rasterLat * RasterWindow;

			if (this.Informations != null
				&& this.Informations.RasterLat > 0 && this.Informations.RasterLon > 0)
			{
				windowLon = this.Informations.RasterLon * 2;
				windowLat = this.Informations.RasterLat * 2;
			}

			LookupByRasterizer r = new LookupByRasterizer(this.Range, rasterLon, rasterLat, windowLon, windowLat);
			r.Populate(this.Coordinates);

			return r;
		}

		MetricsArray IMetricsArrayProperty.GetMetricsArray()
		{
			return this.Metrics;
		}

		private double GetDistance(int fromIdx, int toIdx)
		{
			return this.Metrics[fromIdx, toIdx];
		}

		public double GetDistance(Coordinate from, Coordinate to)
		{
			return GetDistance(from, to, null);
		}

		/// <summary>
		/// Both counters are updated with Interlocked, so concurrent queries can share one
		/// instance.
		/// </summary>
		private int _allRequests;
		public int AllPointLookups { get { return _allRequests; } }

		private int _cachedRequests;
		public int CachedPointLookups { get { return _cachedRequests; } }

		private static double GetEuclideanDistance(Coordinate from,Coordinate to)
		{
			double d = Math.Sqrt(Math.Pow(from.Lat - to.Lat, 2) + Math.Pow(from.Lon - to.Lon, 2));
			return d;
		}

		private double GetEuclideanDistance(int fromIndex, int toIndex)
		{
			return GetEuclideanDistance(Coordinates[fromIndex], this.Coordinates[toIndex]);
		}

		/// <summary>
		/// Scales a matrix value by the ratio of the real straight-line distance to the one between
		/// the stored points; d0 100, d0Dist 2 and realDist 3 give 150. A d0Dist of zero returns 0
		/// instead of dividing.
		/// </summary>
		private static double GetEuclideanCorrectedDistance(double d0, double d0Dist, double realDist)
		{
			if (d0Dist == 0)
				return 0;

			double dist = d0 * realDist / d0Dist;
			return dist;
		}

		/// <summary>
		/// Tries point sets in the order the rasterizer yields them and stops at the first set that
		/// produces a surrounding. It also stops at the maximal set even when that set produces
		/// none, and then returns null. Weights for c are computed before the surrounding is
		/// returned.
		/// </summary>
		private ISurroundingCoordinates GetSurrounding(Coordinate c)
		{
			foreach (var rps in LookupByRasterizer.GetRisingPointSets(c))
			{
				var surrounding = SurroundingFactory.Instance.GetSurrounding(c,rps.PointSet,rps.IsMaximum);
				if(surrounding!=null || rps.IsMaximum)
				{
					if(surrounding!=null)
						surrounding.CalcWeights(c);
					return surrounding;
				}
			}

			return null;
		}

		public double GetDistance(Coordinate from, Coordinate to,DistanceMatrixBatchContext batchContext)
		{
			Interlocked.Add(ref _allRequests, 2);
		
			//Calculate
			if (this.UseSurroundings)
			{
				ISurroundingCoordinates fromSurrounding;
				ISurroundingCoordinates toSurrounding;
				
				//FROM
				if (batchContext == null || batchContext.CacheOptions == CacheOptions.CacheTo || !batchContext.SurroundCache.TryGetValue(from, out fromSurrounding))
				{
					fromSurrounding = GetSurrounding(from);

					if (batchContext != null)
					{
						lock (batchContext.SurroundCache)
							batchContext.SurroundCache[from] = fromSurrounding;
					}
				}
				else
				{
					Interlocked.Increment(ref _cachedRequests);
				}

				if (batchContext == null || batchContext.CacheOptions == CacheOptions.CacheFrom || !batchContext.SurroundCache.TryGetValue(to, out toSurrounding))
				{
					toSurrounding = GetSurrounding(to);
					if (batchContext != null)
					{
						lock (batchContext.SurroundCache)
							batchContext.SurroundCache[to] = toSurrounding;
					}
				}
				else
				{
					Interlocked.Increment(ref _cachedRequests);
				}

				// An end with no surrounding yields positive infinity instead of an exception.
				if (fromSurrounding == null || toSurrounding == null)
					return double.PositiveInfinity;

				double distance = 0;
				double sumWeights = 0;
				bool success = false;

				bool fromNeedsCorrection = !fromSurrounding.CanUseWeightsOnly();
				bool toNeedsCorrection = !toSurrounding.CanUseWeightsOnly();

				// When both ends use the same stored points, both are corrected, so the result
				// follows the straight-line distance between the two query points.
				if (fromSurrounding.IndicesAreEqual(toSurrounding))
				{
					fromNeedsCorrection = toNeedsCorrection = true;
				}
				//Interpoliere Surround
				var sfs = fromSurrounding.GetSurroundingCoordiantes();
				var sts = toSurrounding.GetSurroundingCoordiantes();
				// Sums matrix values over every pair of valid points, each weighted by the product
				// of both weights. From weights 0.5 and 0.5 to a single point of weight 1 give
				// 0.5·d(a,x) + 0.5·d(b,x). Negative indices mark empty slots and are skipped.
				for (int f = 0; f < sfs.Length; f++)
				{
					var fromIdx = sfs[f].PointIndex;
					if (fromIdx < 0)
						continue;
					
					var fromWeight = sfs[f].Weight;
					for (int t = 0; t < sts.Length; t++)
					{
						var toIdx = sts[t].PointIndex;
						if (toIdx < 0)
							continue;

						//Hole echten Metric-Wert für Punkt in Zeitmatrix
						double dist = GetDistance(fromIdx, toIdx);
						// Only an end that needs correction has its real query coordinate used in
						// the straight-line ratio; the other end keeps its stored point.
						if (!fromNeedsCorrection && toNeedsCorrection)
							dist = GetEuclideanCorrectedDistance(dist, GetEuclideanDistance(fromIdx, toIdx), GetEuclideanDistance(this.Coordinates[fromIdx], to));
						else if (fromNeedsCorrection && !toNeedsCorrection)
							dist = GetEuclideanCorrectedDistance(dist, this.GetEuclideanDistance(fromIdx, toIdx), GetEuclideanDistance(from, this.Coordinates[toIdx]));
						else if (fromNeedsCorrection && toNeedsCorrection)
							dist = GetEuclideanCorrectedDistance(dist, GetEuclideanDistance(fromIdx, toIdx), GetEuclideanDistance(from, to));

						var toWeight = sts[t].Weight;		

						var weight = fromWeight * toWeight;
						var corrDist = dist * weight;

						distance += corrDist;
						sumWeights += weight;
						success = true;
					}
				}

				if (!success)
					return Double.PositiveInfinity;

				// The weights of both sides multiply out to about 1, so the sum is already the
				// interpolated value and is not divided by sumWeights.
				LtDebug.Assert(distance == 0 || Math.Abs(sumWeights-1) < 0.01);

				return distance;
			}
			else 
			{
				//1. get index of nearest vertex
				int fromIndex = -1;
				if (batchContext == null || batchContext.CacheOptions == CacheOptions.CacheTo || !batchContext.NearestIndexCache.TryGetValue(from, out fromIndex))
				{
					fromIndex = InternalGetNearestCoordinateIndexAt(from);
					if (batchContext != null)
					{
						lock (batchContext.NearestIndexCache)
							batchContext.NearestIndexCache[from] = fromIndex;
					}
				}
				else
					Interlocked.Increment(ref _cachedRequests);

				int toIndex = -1;
				if (batchContext == null || batchContext.CacheOptions == CacheOptions.CacheFrom || !batchContext.NearestIndexCache.TryGetValue(to, out toIndex))
				{
					toIndex = InternalGetNearestCoordinateIndexAt(to);
					if (batchContext != null)
					{
						lock (batchContext.NearestIndexCache)
							batchContext.NearestIndexCache[to] = toIndex;
					}
				}
				else
					Interlocked.Increment(ref _cachedRequests);

				if (fromIndex < 0 || toIndex < 0)
					return double.PositiveInfinity;

				var dist1 = this.GetDistance(fromIndex, toIndex);
				// The nearest points' matrix value is scaled by the query points' straight-line
				// distance over that of the stored points.
				dist1 = GetEuclideanCorrectedDistance(dist1,this.GetEuclideanDistance(fromIndex,toIndex),GetEuclideanDistance(@from,to));
				return dist1;
			}

		}

		/// <summary>
		/// Returns the index from the first nearest-point surrounding across the rising point sets.
		/// A null anywhere in the chain makes idx null, which fails the &gt;= 0 test, so the next
		/// set is tried; if no set succeeds the result is -1.
		/// </summary>
		private int InternalGetNearestCoordinateIndexAt(Coordinate c)
		{			
			foreach (var rps in LookupByRasterizer.GetRisingPointSets(c))
			{
			
				var surrounding=SurroundingFactory.Instance.GetNearestPointSurrounding(c, rps.PointSet);
				var idx = surrounding?.GetSurroundingCoordiantes()?.FirstOrDefault()?.PointIndex;
				if(idx>=0)
					return idx.GetValueOrDefault(-1);
			}

			return -1;
		}

		public Coordinate GetUsedCoordinate(Coordinate c)
		{
			var idx = this.InternalGetNearestCoordinateIndexAt(c);
			if (idx < 0)
				return null;

			return this.Coordinates[idx];
		}

		public Coordinate GetCentroid(IEnumerable<Coordinate> coordinates)
		{
			return GetCentroid(coordinates.Select(_c=>new WeightedCoordinate(_c,1)));
		}

		/// <summary>
		/// Among the stored points nearest to the inputs, this picks the one whose sum of matrix
		/// distances to all mapped inputs is smallest, with each distance weighted by the absolute
		/// input weight. Inputs that map to no stored point are dropped, and if none remain the
		/// result is null.
		/// </summary>
		public Coordinate GetCentroid(IEnumerable<WeightedCoordinate> coordinates)
		{
			//Erst einmal alle Indizes finden.
			var indices = new List<_IndexWithWeight>(coordinates.Count());

			foreach (var item in coordinates)
			{
				var c = item.Coordinate;
				var idx = InternalGetNearestCoordinateIndexAt(c);
				if (idx >= 0)//Gefundene Koordinaten verwenden
					indices.Add(new _IndexWithWeight() { Index = idx, Weight = item.Weight });
			}

			//Jeden Punkt durchgehen und die Summe aller Distanzen berechnen und mit der kleinsten vergleichen.
			int minIndex = -1;
			double minLen2 = double.MaxValue;
			foreach (var idx1 in indices)
			{
				double sum = 0;
				double sumWeights = 0;
				
				foreach (var idx2 in indices)
				{
					double weight = Math.Abs(idx2.Weight);
					if(weight==0)
						continue;

					double dist = this.GetDistance(idx1.Index, idx2.Index);
					
					var d = dist * weight;
					sum += d;
					sumWeights += weight;
					// Once the partial sum exceeds the best total so far, this candidate cannot
					// win, so the inner loop stops early.
					if (sum > minLen2)
						break;
				}

				// When every weight is zero, each sum is zero, so the first candidate is returned
				// at once.
				if (sumWeights == 0)
					return this.Coordinates[idx1.Index];
				
				if (sum > minLen2)
					continue;

				minLen2 = sum;
				minIndex = idx1.Index;
			}

			if (minIndex >= 0)
				return this.Coordinates[minIndex];

			return null;
		}
	}
}
