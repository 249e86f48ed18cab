/*
 * Turns a graphics path into one polyline per figure. The path is flattened, and its points are
 * walked together with their type bytes. Each completed figure goes to AddFigure, which repeats
 * the first point at the end of closed figures and adds the line to the native structure in
 * m_pPolyPolyline.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Geometry
{
    public partial class PolyPolylineF
    {
        /// <summary>
        /// Aus den Figuren eines (abgeflachten) Grafikpfades, je Figur eine Linie; geschlossene Figuren werden
        /// mit ihrem Anfangspunkt abgeschlossen.
        /// </summary>
        public unsafe PolyPolylineF(IGraphicsPath path)
            : this()
        {
            if (path == null) throw new ArgumentNullException("path");
            IGraphicsPath flat = GraphicsPathConversion.GetFlattened(path);
            PointF[] pts = flat.PathPoints;
            byte[] types = flat.PathTypes;
            List<PointF> cur = new List<PointF>();
            bool closed = false;
            for (int i = 0; i < pts.Length; i++)
            {
                // A point whose low three type bits are zero starts a new figure. The cur.Count >
                // 0 check keeps the very first point from flushing an empty figure.
                if ((types[i] & 7) == 0 && cur.Count > 0)
                {
                    AddFigure(cur, closed);
                    cur = new List<PointF>();
                    closed = false;
                }
                cur.Add(pts[i]);
                if ((types[i] & 0x80) != 0) closed = true;
            }
            AddFigure(cur, closed);
        }

        private unsafe void AddFigure(List<PointF> figure, bool closed)
        {
            if (figure.Count == 0) return;
            // A closed figure (0,0),(1,0),(1,1) becomes (0,0),(1,0),(1,1),(0,0); ends that already
            // meet are left as they are.
            if (closed && figure.Count > 1 && figure[0] != figure[figure.Count - 1]) figure.Add(figure[0]);
            GeometryKernel.CFPolyPolyline_addPoints(this.m_pPolyPolyline, figure.ToArray());
        }
    }
}
