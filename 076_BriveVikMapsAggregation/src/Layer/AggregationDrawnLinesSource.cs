using System.Collections.Generic;

using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Geometry;
using BriveVik.Maps.Providers.Masks.RegionFuncs;

namespace BriveVik.Maps.Aggregation.Layer
{
    /// <summary>
    /// Liefert die Umrisslinien der Distrikte einer Aggregationsstruktur (in die Projektion der Ebene
    /// gebracht), um die von den Grenzen bedeckte Region zu bestimmen. Jede Linie wird um den beim Erzeugen
    /// angegebenen Wert verbreitert.
    /// </summary>
    internal class AggregationDrawnLinesSource : IDrawnLinesSource
    {
        private readonly AggregationStructure m_structure;
        private readonly BriveVik.Projection.Projection m_projection;
        private readonly IGraphics m_graphics;
        private readonly float m_fInflate;

        public AggregationDrawnLinesSource(AggregationStructure structure, BriveVik.Projection.Projection projection,
                                           IGraphics graphics, float fInflate)
        {
            m_structure = structure;
            m_projection = projection;
            m_graphics = graphics;
            m_fInflate = fInflate;
        }

        /// <summary>
        /// Sammelt alle Polygonumrisse der Distrikte, deren Umrissrechteck den Filter schneidet.
        /// </summary>
        public IEnumerable<DrawnLine> GetDrawnLines(RectangleF filter)
        {
            var list = new List<DrawnLine>();
            if (m_structure == null)
                return list;
            foreach (object key in m_structure.CurrentDistrictKeys)
            {
                PolyPolygonF shp = m_structure.GetAreaShape(key);
                if (shp == null || shp.IsEmpty)
                    continue;
                shp = shp.Project(m_projection);
                if (shp == null)
                    continue;
                foreach (var poly in shp.Polygons)
                {
                    RectangleF bounds = poly.BoundingBox;
                    // Um die Linienbreite erweitert prüfen, damit auch Linien knapp außerhalb zählen.
                    RectangleF test = bounds;
                    test.Inflate(m_fInflate, m_fInflate);
                    if (!filter.IntersectsWith(test))
                        continue;
                    var pts = poly.Points;
                    if (pts.Length < 2)
                        continue;
                    // Geschlossener Umriss: der erste Punkt wird am Ende wiederholt.
                    var closed = new PointF[pts.Length + 1];
                    pts.CopyTo(closed, 0);
                    closed[pts.Length] = pts[0];
                    list.Add(new DrawnLine(closed, bounds, m_fInflate));
                }
            }
            return list;
        }
    }
}
