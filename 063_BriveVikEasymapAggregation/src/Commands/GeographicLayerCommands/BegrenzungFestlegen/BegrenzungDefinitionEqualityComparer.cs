/*
 * Decides whether two boundary definitions describe the same shape. If either argument is null the
 * result is false, and two null shapes count as equal. When the spatial references differ and both
 * are set, y's shape is first transformed into x's reference. By default five shape measures are
 * compared nearly; with LazyComparison off, PolyPolygonF.EqualsVisually is used instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Projection;
using BriveVik.Geometry;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.BegrenzungFestlegen
{
    class BegrenzungDefinitionEqualityComparer : IEqualityComparer<BegrenzungDefinition>
    {
        public bool Equals(BegrenzungDefinition x, BegrenzungDefinition y)
        {
            if (x == null || y == null)
            {
                // Even two null definitions are unequal, so a null definition never matches
                // anything.
                return false;
            }
            if (x.Shape == null)
            {
                return y.Shape == null;
            }
            if (y.Shape == null)
            {
                return x.Shape == null;
            }
            PolyPolygonF yShape = y.Shape;
            if (x.ProjectionSettings != y.ProjectionSettings)
            {
                if (x.ProjectionSettings == null || y.ProjectionSettings == null)
                {
                    return false;
                }
                // x's reference is the common frame; y's shape is reprojected through the cached
                // projection from y's reference to x's.
                yShape = y.Shape.Transform(ProjectionCache.Instance.Get(y.ProjectionSettings, x.ProjectionSettings));
            }
            bool b = false;
            if (LazyComparison)
            {
                Func<PolyPolygonF, float>[] array = new Func<PolyPolygonF, float>[]
                {
                    (PolyPolygonF f) => (float)f.Area,
					(PolyPolygonF f) => f.BoundingBox.Width,
					(PolyPolygonF f) => f.BoundingBox.Height,
					(PolyPolygonF f) => f.BoundingBox.Top,
					(PolyPolygonF f) => f.BoundingBox.Left
                };
                // Area, bounding box width, height, top and left must all agree within the
                // tolerance 0.0001 passed to LazyComparer.
                b = array.All((Func<PolyPolygonF, float> _t) => BriveVik.Common.Comparison.LazyComparer.EqualsNearlyP(_t(x.Shape), _t(yShape), 0.0001f));
                return b;
            }
            b = PolyPolygonF.EqualsVisually(x.Shape, yShape);
            return b;
        }

        public int GetHashCode(BegrenzungDefinition obj)
        {
            // Nearly equal shapes cannot be guaranteed equal hashes, so every object gets the same
            // hash and hashed collections must call Equals for each candidate.
            return 0;
        }

        /// <summary>
        /// One shared instance; changing LazyComparison on it affects every caller that uses
        /// Instance.
        /// </summary>
        public static BegrenzungDefinitionEqualityComparer Instance { get; private set; } = new BegrenzungDefinitionEqualityComparer();

        [System.ComponentModel.DefaultValue(true)]
        public bool LazyComparison { get; set; } = true;
    }
}
