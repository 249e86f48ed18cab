/*
 * Estimates coordinates-per-meter at any point by blending values that were computed exactly at
 * the four corners of the raster cell around it. GetCoordinatesPerMeter snaps the point to the
 * corners using CoordinateRaster. Each corner's value comes from the projection extension with
 * ProjectionSettings and is cached under its exact point. The four values are then averaged with
 * weights that fall off with distance, using MaxDistance. Changing the raster or swapping the
 * projection instance drops the cache, because keys from the old grid or projection no longer
 * apply.
 */
using BriveVik.Drawing;
using BriveVik.Projection;
using static BriveVik.Projection.DistanceCalculation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Analysis.Common.HeatmapAnalyseImplementation
{
    using CoordinatesPerMeter = BriveVik.Projection.DistanceCalculation.CoordinatesPerMeter;

    class CoordinatesPerMeterInterpolation
    {
        private SpatialReference projectionSettings;
        /// <summary>
        /// Corner values keyed by exact snapped point; null after invalidation and rebuilt lazily
        /// on the next lookup.
        /// </summary>
        private Dictionary<PointF, CoordinatesPerMeter> _cachedDistances;
        private SizeF _coordinateRaster = new SizeF(1f, 1f);

        public SizeF CoordinateRaster
        {
            get { return _coordinateRaster; }
            // Zero or negative sizes are rejected because RasterUp/RasterDown divide by them. An
            // equal value returns early so the cache survives. Otherwise the cache is cleared and
            // MaxDistance becomes the cell diagonal, e.g. 3x4 gives 5.
            set
            {
                if (value.Width <= 0 || value.Height <= 0)
                {
                    throw new ArgumentOutOfRangeException("Width/Height <= 0");
                }
                if (value == CoordinateRaster)
                {
                    return;
                }
                InvalidateCache();
                _coordinateRaster = value;
                MaxDistance = (float)Math.Sqrt(Math.Pow(_coordinateRaster.Width, 2) + Math.Pow(_coordinateRaster.Height, 2));
            }
        }

        /// <summary>
        /// Diagonal of one raster cell, the farthest a point can be from a corner of its own cell;
        /// the initializer matches the default 1x1 raster, about 1.414.
        /// </summary>
        private float MaxDistance
        {
            get; set;
        } = (float)Math.Sqrt(1f * 1f + 1f * 1f);

        public SpatialReference ProjectionSettings
        {
            get
            {
                return projectionSettings;
            }

            set
            {
                // Compared by reference, so assigning another instance with identical content
                // still clears the cache.
                if (!ReferenceEquals(projectionSettings, value))
                {
                    InvalidateCache();
                }
                projectionSettings = value;
            }
        }

        /// <summary>
        /// Snaps to the nearest multiple of r that is lower or equal, e.g. f 2.7 with r 0.5 gives
        /// 2.5, and -0.3 gives -0.5.
        /// </summary>
        static float RasterUp(float f, float r)
        {
            return (float)Math.Floor(f / r) * r;
        }

        /// <summary>
        /// Snaps to the nearest multiple that is greater or equal, e.g. 2.7 with 0.5 gives 3.0; on
        /// a grid line both snaps return f itself.
        /// </summary>
        static float RasterDown(float f, float r)
        {
            return (float)Math.Ceiling(f / r) * r;
        }

        private float RasterUpX(float f)
        {
            return RasterUp(f, CoordinateRaster.Width);
        }

        private float RasterDownX(float f)
        {
            return RasterDown(f, CoordinateRaster.Width);
        }

        private float RasterUpY(float f)
        {
            return RasterUp(f, CoordinateRaster.Height);
        }

        private float RasterDownY(float f)
        {
            return RasterDown(f, CoordinateRaster.Height);
        }

        private void InvalidateCache()
        {
            _cachedDistances = null;
        }

        /// <summary>
        /// Points are snapped before they reach here, so every query inside the same cell reuses
        /// the same four cached corner entries.
        /// </summary>
        private CoordinatesPerMeter InternalGetCoordinatesPerMeter(PointF fptMitte)
        {
            if (_cachedDistances == null)
            {
                _cachedDistances = new Dictionary<PointF, CoordinatesPerMeter>();
            }

            CoordinatesPerMeter result;
            if (_cachedDistances.TryGetValue(fptMitte, out result))
            {
                return result;
            }
            result = fptMitte.GetCoordinatesPerMeter(ProjectionSettings);
            _cachedDistances[fptMitte] = result;
            return result;
        }

        /// <summary>
        /// Weight falls from 1 at distance zero to 0 at MaxDistance along a squared curve; e.g. on
        /// a 1x1 raster a corner 0.559 away gets ((1.414-0.559)/1.414)^2 ≈ 0.366.
        /// </summary>
        private float GetWeight(PointF fpt1, PointF fpt2)
        {
            float dist = fpt1.DistanceTo(fpt2);
            if (dist <= MaxDistance)
            {
                return (float)Math.Pow((MaxDistance - dist) / MaxDistance, 2);
            }
            else
            {
                return 0;
            }
        }

        public CoordinatesPerMeter GetCoordinatesPerMeter(PointF fptMitte)
        {
            if (ProjectionSettings == null)
            {
                throw new InvalidOperationException("ProjectionSettings == null");
            }
            // Floor/ceiling combinations give the cell's four corners; on a grid line they
            // coincide, e.g. (2,3) on a 1x1 raster yields (2,3) four times, each weight 1, so the
            // result equals that corner's value.
            PointF[] vects = new[] {
                new PointF(RasterUpX(fptMitte.X), RasterUpY(fptMitte.Y)),
                new PointF(RasterDownX(fptMitte.X), RasterUpY(fptMitte.Y)),
                new PointF(RasterUpX(fptMitte.X), RasterDownY(fptMitte.Y)),
                new PointF(RasterDownX(fptMitte.X), RasterDownY(fptMitte.Y)),
            };
            CoordinatesPerMeter[] values = vects.Select(_pt => InternalGetCoordinatesPerMeter(_pt)).ToArray();

            // Fields start at zero so the loop can accumulate weighted sums.
            CoordinatesPerMeter result = default(CoordinatesPerMeter);
            float weightsSum = 0;
            for (int i = 0; i < vects.Length; i++)
            {
                float weightOfI = GetWeight(fptMitte, vects[i]);
                weightsSum += weightOfI;

                result.DirectionLat += weightOfI * values[i].DirectionLat;
                result.DirectionLon += weightOfI * values[i].DirectionLon;
                result.Average += weightOfI * values[i].Average;
            }

            // Dividing by the weight sum makes the weights add up to one; the nearest corner is at
            // most half the diagonal away, so it contributes at least 0.25 and the sum is never
            // zero.
            result.DirectionLat /= weightsSum;
            result.DirectionLon /= weightsSum;
            result.Average /= weightsSum;

            return result;
        }
    }
}
