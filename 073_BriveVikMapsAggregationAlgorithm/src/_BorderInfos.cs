/*
 * Copies the points of a polyline into a plain PointF array.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class _BorderInfos
    {
        public _BorderInfos(PolylineF polyline)
        {
            // The count is taken from the polyline, so it matches the length of m_kkords until
            // either public field is changed.
            m_nCount = polyline.PointCount;

            m_kkords = new PointF[polyline.PointCount];
            for (int i = 0; i < polyline.PointCount; i++)
            {
                m_kkords[i].X = polyline.Points[i].X;
                m_kkords[i].Y = polyline.Points[i].Y;
            }
        }
        
        public PointF[] m_kkords;
        public int      m_nCount;
    }
}
