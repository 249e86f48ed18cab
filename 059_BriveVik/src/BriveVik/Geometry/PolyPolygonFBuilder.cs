using System;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Builds a PolyPolygonF from border pieces: the pieces are joined at common end points
    /// (PolylineFBuilder with ForcePolygons), and each joined ring becomes one polygon.
    /// </summary>
    public class PolyPolygonFBuilder : IDisposable
    {
        private PolylineFBuilder m_builder = new PolylineFBuilder();
        private PolyPolygonF m_result;

        /// <summary>
        /// Adds one border piece given by its points.
        /// </summary>
        public void AddBorder(PointF[] points)
        {
            if (m_result != null)
                throw new InvalidOperationException("PolyPolygon wurde bereits abgefragt.");
            if (points == null || points.Length < 2)
                return;
            m_builder.Add(new PolylineF(points));
        }

        /// <summary>
        /// The rings formed by the borders added so far. Joining is done on the first call; no
        /// borders can be added afterwards.
        /// </summary>
        public PolyPolygonF PolyPolygon
        {
            get
            {
                if (m_result == null)
                {
                    m_builder.ForcePolygons = true;
                    m_builder.Concatenate();
                    PolyPolygonF result = new PolyPolygonF();
                    foreach (PolylineF polyline in m_builder.Polylines)
                        result.Add(new PolygonF(polyline.Points));
                    m_result = result;
                }
                return m_result;
            }
        }

        public void Dispose()
        {
            if (m_builder != null)
            {
                m_builder.Dispose();
                m_builder = null;
            }
        }
    }
}
