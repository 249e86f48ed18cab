using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.SpecialSupports;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;

namespace BriveVik.Maps.Providers.Masks
{
    /// <summary>
    /// Masks made of the Voronoi cells of the elements of a layer: every element gives one or more
    /// seed points (<see cref="GetPointsForElement"/>); the cell of an element is the union of the
    /// cells of its points, and the mask of a set of elements the union of their cells, cut to
    /// <see cref="Begrenzung"/> and <see cref="HardCrop"/>. The diagram is computed once per set
    /// of elements of the layer (NetTopologySuite's Voronoi builder).
    /// </summary>
    public abstract class VoronoiCellMaskProvider : IMaskProvider, IVoronoiCellProvider
    {
        private readonly IGeographicStructure m_structure;
        private Dictionary<object, List<PolygonF>> m_cells;

        protected VoronoiCellMaskProvider(IGeographicStructure structure)
        {
            m_structure = structure ?? throw new ArgumentNullException(nameof(structure));
        }

        protected IGeographicStructure Structure => m_structure;

        /// <summary>
        /// Points standing for several elements (same coordinates) give one cell that belongs to all
        /// of them.
        /// </summary>
        public bool UseMultiTagCells { get; set; }

        /// <summary>
        /// Outer boundary of the cells; null: the bounds of the layer, grown by a tenth.
        /// </summary>
        public PolyPolygonF Begrenzung
        {
            get { return m_begrenzung; }
            set
            {
                m_begrenzung = value;
                m_cells = null;
            }
        }
        private PolyPolygonF m_begrenzung;

        /// <summary>
        /// Rectangle the resulting mask is cut to; empty: no cut.
        /// </summary>
        public RectangleF HardCrop { get; set; } = RectangleF.Empty;

        /// <summary>
        /// Bounds of the area the diagram is computed for.
        /// </summary>
        protected RectangleF OuterBounds
        {
            get
            {
                if (m_begrenzung != null)
                    return m_begrenzung.BoundingBox;
                var r = m_structure.ParentPlacement;
                r.Inflate(r.Width / 10f, r.Height / 10f);
                return r;
            }
        }

        /// <summary>
        /// Called before the seed points of the elements are collected.
        /// </summary>
        protected virtual void OnBeforeGetPoints()
        {
        }

        protected abstract IEnumerable<PointF> GetPointsForElement(ILayerElement lel);

        public IMask GetMask(IEnumerable enumObjects)
        {
            PolyPolygonF result = null;
            foreach (object o in enumObjects)
            {
                object key = o is ILayerElement le ? le.Key : o;
                PolyPolygonF cell = GetVoronoiArea(key, null);
                if (cell == null)
                    continue;
                result = result == null ? cell : (result | cell);
            }

            if (result == null)
                result = new PolyPolygonF();
            else if (!HardCrop.IsEmpty)
                result = result & new PolyPolygonF(HardCrop);

            return new SimpleMask(result, m_structure.ProjectionSettings);
        }

        public RectangleF GetVoronoiAreaBounds(object key, PolyPolygonF bounds)
        {
            var area = GetVoronoiArea(key, bounds);
            return area == null ? RectangleF.Empty : area.BoundingBox;
        }

        /// <summary>
        /// The cell of the element with the key, cut to bounds (null: <see cref="Begrenzung"/>); null
        /// when the element has no cell.
        /// </summary>
        public PolyPolygonF GetVoronoiArea(object key, PolyPolygonF bounds)
        {
            if (key == null)
                return null;

            EnsureCells();

            if (!m_cells.TryGetValue(key, out var polygons) || polygons.Count == 0)
                return null;

            PolyPolygonF cell = new PolyPolygonF(polygons);
            if (polygons.Count > 1)
            {
                cell = polygons.Skip(1).Aggregate(new PolyPolygonF(polygons[0]), (acc, p) => acc | new PolyPolygonF(p));
            }

            PolyPolygonF limit = bounds ?? m_begrenzung;
            if (limit != null)
                cell = cell & limit;
            return cell;
        }

        private void EnsureCells()
        {
            if (m_cells != null)
                return;

            OnBeforeGetPoints();

            // Seed points with the keys of the elements they stand for.
            var tags = new Dictionary<Coordinate, List<object>>();
            var sites = new List<Coordinate>();
            foreach (ILayerElement lel in m_structure.Elements)
            {
                if (lel == null || lel.Deleted)
                    continue;
                foreach (PointF pt in GetPointsForElement(lel))
                {
                    var c = new Coordinate(pt.X, pt.Y);
                    if (!tags.TryGetValue(c, out var keys))
                    {
                        keys = new List<object>();
                        tags.Add(c, keys);
                        sites.Add(c);
                    }
                    // Without multi-tag cells a point shared by several elements belongs to the
                    // first of them only.
                    if (keys.Count == 0 || (UseMultiTagCells && !keys.Contains(lel.Key)))
                        keys.Add(lel.Key);
                }
            }

            var cells = new Dictionary<object, List<PolygonF>>();
            if (sites.Count > 0)
            {
                RectangleF outer = OuterBounds;
                var env = new Envelope(outer.Left, outer.Right, outer.Top, outer.Bottom);
                foreach (var c in sites)
                    env.ExpandToInclude(c);

                var factory = new GeometryFactory();
                var builder = new VoronoiDiagramBuilder();
                builder.SetSites(sites);
                builder.ClipEnvelope = env;
                var diagram = builder.GetDiagram(factory);

                for (int i = 0; i < diagram.NumGeometries; i++)
                {
                    var cellGeometry = diagram.GetGeometryN(i) as Polygon;
                    var site = cellGeometry?.UserData as Coordinate;
                    if (site == null || !tags.TryGetValue(site, out var keys))
                        continue;

                    var polygon = new PolygonF(cellGeometry.ExteriorRing.Coordinates.Select(c => new PointF((float)c.X, (float)c.Y)).ToArray());
                    foreach (var key in keys)
                    {
                        if (!cells.TryGetValue(key, out var list))
                        {
                            list = new List<PolygonF>();
                            cells.Add(key, list);
                        }
                        list.Add(polygon);
                    }
                }

                // A single site has no diagram: its cell is the whole area.
                if (sites.Count == 1 && cells.Count == 0)
                {
                    foreach (var key in tags[sites[0]])
                        cells[key] = new List<PolygonF> { new PolygonF(outer) };
                }
            }

            m_cells = cells;
        }
    }
}
