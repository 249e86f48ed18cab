/*
 * Turns the geometries of a shape layer into DrawnLine objects for mask region calculations. The
 * public GetDrawnLines visits each feature inside a filter rectangle, creates its geometry, and
 * flattens it through a recursive private overload. Collections and polygon rings are unpacked,
 * line strings become one line each, and points become single-point lines only when the inflate
 * distance is positive.
 */
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Masks.RegionFuncs;
using BriveVik.OGRWrapper;
using BriveVik.OGRWrapper.Geometries;

namespace BriveVik.Maps.Providers.SHP.Masks
{
    internal class ShpDrawnLinesSource : IDrawnLinesSource
    {
        public ShpDrawnLinesSource(BriveVik.OGRWrapper.Layer shpFile, IGraphics graphics, float fInflate)
        {
            m_shpFile = shpFile;
            m_graphics = graphics;
            m_fInflate = fInflate;
        }

        /// <summary>
        /// The results are collected into a list inside the callback, which fully enumerates the
        /// lazy private iterator while the geometry is still alive; the geometry is disposed as
        /// soon as each callback returns.
        /// </summary>
        public IEnumerable<DrawnLine> GetDrawnLines(RectangleF filter)
        {
            var list = new List<DrawnLine>();
            m_shpFile.ForEachFeatureIn(filter, RequiredFeatureInfos.Geometry,
                                       delegate (FeatureInfos _featureInfo)
                                       {
                                           using var g = _featureInfo.CreateGeometry();
                                           if (g == null)
                                           {
                                               // Features without geometry are skipped, but
                                               // iteration continues.
                                               return FeatureOperationResult.Continue;
                                           }
                                           foreach (var drawnLine in GetDrawnLines(g))
                                           {
                                               list.Add(drawnLine);
                                           }
                                           return FeatureOperationResult.Continue;
                                       });
            return list;
        }

        /// <summary>
        /// The type checks are independent ifs rather than else-ifs; each geometry kind is handled
        /// by its own block, and a collection recurses into every child.
        /// </summary>
        private IEnumerable<DrawnLine> GetDrawnLines(BriveVik.OGRWrapper.Geometries.Geometry geom)
        {
            var collection = geom as GeometryCollection;
            if (collection != null)
            {
                foreach (var geometry in collection.Geometries)
                {
                    var collectionItems = GetDrawnLines(geometry);
                    foreach (var collectionItem in collectionItems)
                    {
                        yield return collectionItem;
                    }
                }
            }
            var ls = geom as LineString;
            if (ls != null)
            {
                var bounds = ls.GetBoundingBox();
                // Each line carries its bounding box together with the inflate distance given to
                // the constructor.
                var drawnLine = new DrawnLine(ls.PointArray, bounds, m_fInflate);
                yield return drawnLine;
            }
            var polygon = geom as Polygon;
            if (polygon != null)
            {
                // Each polygon ring is passed back through this method, so every ring becomes a
                // separate line.
                foreach (var linestring in polygon.Rings)
                {
                    var collectionItems = GetDrawnLines(linestring);
                    foreach (var collectionItem in collectionItems)
                    {
                        yield return collectionItem;
                    }
                }
            }
            var p = geom as BriveVik.OGRWrapper.Geometries.Point;
            // A point has no extent, so with an inflate distance of 0 or less it would add nothing
            // and is skipped; otherwise its centroid forms a one-point line.
            if (p != null && m_fInflate > 0)
            {
                var bounds = p.GetBoundingBox();
                var dl = new DrawnLine(new PointF[] { p.Centroid }, bounds, m_fInflate);
                yield return dl;
            }
        }

        private BriveVik.OGRWrapper.Layer m_shpFile;
        private IGraphics m_graphics;
        private float m_fInflate;
    }
}
