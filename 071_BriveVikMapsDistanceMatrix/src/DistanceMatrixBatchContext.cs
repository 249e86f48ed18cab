/*
 * Holds per-batch caches of surroundings and nearest indices, keyed by coordinate through
 * Coordinate's exact equality, plus the option deciding which query end reads from them. Its
 * constructor is internal, so callers obtain one from DistanceMatrix.CreateBatchContext.
 */
using BriveVik.Maps.DistanceMatrix.Interpolation;
using System.Collections.Generic;

namespace BriveVik.Maps.DistanceMatrix
{
	public class DistanceMatrixBatchContext
	{
		internal DistanceMatrixBatchContext(CacheOptions cacheOptions)
		{
			SurroundCache = new Dictionary<Coordinate, ISurroundingCoordinates>();
			NearestIndexCache = new Dictionary<Coordinate, int>();
			this.CacheOptions = cacheOptions;
		}

		public CacheOptions CacheOptions { get; private set; }
		internal Dictionary<Coordinate, ISurroundingCoordinates> SurroundCache { get; set; }
		internal Dictionary<Coordinate, int> NearestIndexCache { get; set; }

		internal long GenerationStamp { get; set; }
	}
}
