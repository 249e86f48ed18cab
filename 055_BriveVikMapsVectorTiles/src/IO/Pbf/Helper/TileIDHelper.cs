using System;
using System.Collections.Generic;
using BriveVik.Maps.VectorTiles.IO.Model;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using System.Linq;

namespace BriveVik.Maps.VectorTiles.IO.Pbf.Helper
{
    static class TileIDHelper
    {
        /// <summary>
        /// Only the concrete VectorTileFeature can take a new id; other implementations keep
        /// theirs.
        /// </summary>
        private static void SetId(IVectorTileFeature feature, ulong id)
        {
            if (!(feature is BriveVik.Maps.VectorTiles.IO.Model.VectorTileFeature vectorTileFeature))
                return;
            vectorTileFeature.Id = id;
        }

        /// <remarks>
        /// This function needs a rather special implementation due to the
        /// way feature ids are assigned differently depending on the geometry type.
        /// As of 2020-08-10, the implementation in libmaptiler / openstreetmap-vector leads to these shortcomings
        /// - Unique ids for points
        /// 
        /// Example:
        /// IDs for feature geometries:
        ///   Line   1256 2257
        ///   Point    30   31
        ///   Point    33
        /// => Not unique for points
        /// 
        /// - And usually a degenerate range of feature ids for lines. Eg mostly 2 ids / first = last
        /// 
        /// Example:
        /// IDs for feature geometries:
        /// Line:     1322 1323  => 1323 is duplicate -> MM can not address individual features
        /// - missing ids
        /// 
        /// Example:
        /// IDs for feature geometries:
        /// Point:       12     15  => 13,14 are missing
        /// </remarks>
        public static void AssignUniqueFeatureIds(VectorTileLayer vectorTileLayer)
        {
            if (vectorTileLayer == null)
                throw new ArgumentNullException(nameof(vectorTileLayer));
            if (vectorTileLayer.VectorTileFeatures == null || !vectorTileLayer.VectorTileFeatures.Any())
                return;
            // A repeated id gets a new one above the layer's maximum, so it cannot clash with an
            // existing id. For example ids 30, 31, 30 become 30, 31, 32.
            var encounteredIDs = new HashSet<ulong>();
            var sequenceSubsequentlyUnique = true;
            // ulong.MaxValue marks "no previous feature" for the first pass.
            ulong lastId = ulong.MaxValue;
            ulong maxId = vectorTileLayer.VectorTileFeatures.Max(f => f.Id);
            var vectorTileFeatures = vectorTileLayer.VectorTileFeatures.ToList();
            for (int ndx = 0; ndx < vectorTileFeatures.Count; ndx++)
            {
                // Stays true only while every original id equals the one before it, meaning all
                // ids in the layer were identical.
                sequenceSubsequentlyUnique &= (lastId == ulong.MaxValue || vectorTileFeatures[ndx].Id == lastId);
                // Holds the original id, because reassignment happens after this read.
                lastId = vectorTileFeatures[ndx].Id;
                if (encounteredIDs.Contains(vectorTileFeatures[ndx].Id))
                {
                    SetId(vectorTileFeatures[ndx], ++maxId);
                }
                // After a reassignment this records the new id.
                encounteredIDs.Add(vectorTileFeatures[ndx].Id);
            }
            // When all ids were the same, the first feature also gets a new id, so none keeps the
            // shared value. For example 5, 5, 5 becomes 8, 6, 7.
            if (sequenceSubsequentlyUnique && vectorTileFeatures.Count > 1)
            {
                SetId(vectorTileFeatures[0], ++maxId);
            }
        }
    }

}
