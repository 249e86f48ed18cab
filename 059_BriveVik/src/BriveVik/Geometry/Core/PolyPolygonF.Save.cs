using System.IO;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    public partial class PolyPolygonF
    {
        /// <summary>
        /// Schreibt das PolyPolygon binär in den Stream (Polygondatei *.poly): Anzahl der Polygone,
        /// dann je Polygon die Anzahl der Punkte und die Punkte als X/Y (float, little endian).
        /// Der Stream bleibt offen.
        /// </summary>
        public void Save(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(PolygonCount);
            for (int i = 0; i < PolygonCount; i++)
            {
                PointF[] points = GetPolygon(i).Points;
                writer.Write(points.Length);
                foreach (PointF pt in points)
                {
                    writer.Write(pt.X);
                    writer.Write(pt.Y);
                }
            }
            writer.Flush();
        }
    }
}
