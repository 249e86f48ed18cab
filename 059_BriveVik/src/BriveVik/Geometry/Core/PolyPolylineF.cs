using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Geometry
{
    public partial class PolyPolylineF
    {
        #region Konstruktoren
        /// <summary>
        /// Erzeugt ein leeres PolyPolylineF.
        /// </summary>
        public unsafe PolyPolylineF()
        {
            this.m_pPolyPolyline = GeometryKernel.CFPolyPolyline_new();
        }

        /// <summary>
        /// Erzeugt ein PolyPolylineF mit der einen Linie.
        /// </summary>
        public PolyPolylineF(PolylineF polyline)
            : this()
        {
            this.Add(polyline);
        }

        /// <summary>
        /// Erzeugt ein PolyPolylineF aus den Rändern (geschlossenen Ringen) des PolyPolygons.
        /// </summary>
        public PolyPolylineF(PolyPolygonF pp)
            : this()
        {
            if (pp == null)
            {
                throw new ArgumentNullException("pp");
            }
            foreach (PolygonF polygon in pp.Polygons)
            {
                this.Add(polygon);
            }
        }

        /// <summary>
        /// Aus einem Punkt-Array, das mcounts[i] Punkte je Linie hintereinander enthält.
        /// </summary>
        public PolyPolylineF(PointF[] mpoints, int[] mcounts)
            : this()
        {
            this.Attach(mpoints, mcounts);
        }

        internal unsafe PolyPolylineF(IEnumerable<PointF[]> lines)
            : this()
        {
            foreach (PointF[] line in lines)
            {
                GeometryKernel.CFPolyPolyline_addPoints(this.m_pPolyPolyline, line);
            }
        }
        #endregion

        #region Helper
        /// <summary>
        /// Gibt die native Struktur frei; ein zweiter Aufruf tut nichts.
        /// </summary>
        protected unsafe void Destroy()
        {
            this.m_nCallDestroy++;
            if (this.m_pPolyPolyline != null)
            {
                GeometryKernel.CFPolyPolyline_delete(this.m_pPolyPolyline);
                this.m_pPolyPolyline = null;
            }
        }

        private unsafe List<PointF[]> GetLines()
        {
            this.CheckUnmanaged();
            List<PointF[]> lines = GeometryKernel.Lines(this.m_pPolyPolyline);
            GC.KeepAlive(this);
            return lines;
        }
        #endregion

        #region Value-Accessors
        /// <summary>
        /// Anzahl der Punkte je Linie.
        /// </summary>
        public unsafe int[] TotalPointsCounts
        {
            get
            {
                this.CheckUnmanaged();
                int[] counts = GeometryKernel.CFPolyPolyline_counts(this.m_pPolyPolyline);
                GC.KeepAlive(this);
                return counts;
            }
        }

        /// <summary>
        /// Umschließendes Rechteck aller Punkte.
        /// </summary>
        public RectangleF BoundingBox
        {
            get
            {
                return PolygonF.GetBounds(this.TotalPoints);
            }
        }
        #endregion

        #region Funktions-Operatoren
        /// <summary>
        /// Ersetzt die Linien durch die aus mpoints (mcounts[i] Punkte je Linie).
        /// </summary>
        public unsafe void Attach(PointF[] mpoints, int[] mcounts)
        {
            Module1.ValidateCounts(mpoints, mcounts);
            this.CheckUnmanaged();
            GeometryKernel.CFPolyPolyline_clear(this.m_pPolyPolyline);
            int pos = 0;
            foreach (int count in mcounts)
            {
                PointF[] line = new PointF[count];
                Array.Copy(mpoints, pos, line, 0, count);
                pos += count;
                GeometryKernel.CFPolyPolyline_addPoints(this.m_pPolyPolyline, line);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fügt den Rand des Polygons als geschlossene Linie hinzu (eine PolylineF unverändert).
        /// </summary>
        public void Add(PolygonF polygon)
        {
            if (polygon == null)
            {
                throw new ArgumentNullException("linie");
            }
            PolylineF polyline = polygon as PolylineF;
            this.Add(polyline ?? polygon.Polyline);
        }

        /// <summary>
        /// Kleinster Abstand des Punktes zu den Linien.
        /// </summary>
        public double GetDistanceTo(PointF pt)
        {
            double best = double.MaxValue;
            foreach (PointF[] line in this.GetLines())
            {
                best = Math.Min(best, new PolylineF(line).GetDistanceTo(pt));
            }
            return best;
        }

        /// <summary>
        /// Liefert Pfade für die Linien, am Rechteck clip gekappt (RectangleF.Empty: ungekappt). Jeder Pfad
        /// enthält höchstens nMaxPoints Punkte (nMaxPoints &lt;= 0: ein Pfad für alles).
        /// </summary>
        public IEnumerable<IGraphicsPath> GetSplittedPath(int nMaxPoints, RectangleF clip, IDrawingFactory fact)
        {
            if (fact == null)
            {
                throw new ArgumentNullException("fact");
            }
            bool bClip = clip.Width > 0f && clip.Height > 0f;
            List<IGraphicsPath> paths = new List<IGraphicsPath>();
            IGraphicsPath path = null;
            int nPoints = 0;
            foreach (PointF[] line in this.GetLines())
            {
                IEnumerable<PointF[]> pieces = bClip ? GeometryKernel.ClipPolyline(line, clip) : new PointF[][] { line };
                foreach (PointF[] piece in pieces)
                {
                    if (piece.Length < 2)
                    {
                        continue;
                    }
                    int start = 0;
                    while (start < piece.Length - 1)
                    {
                        if (path == null || (nMaxPoints > 0 && nPoints >= nMaxPoints))
                        {
                            path = fact.CreateGraphicsPath(FillMode.Winding);
                            paths.Add(path);
                            nPoints = 0;
                        }
                        // A line longer than the rest of the path is continued in the next path,
                        // sharing its last point so that no gap remains.
                        int room = nMaxPoints > 0 ? Math.Max(2, nMaxPoints - nPoints) : piece.Length;
                        int count = Math.Min(room, piece.Length - start);
                        PointF[] chunk = new PointF[count];
                        Array.Copy(piece, start, chunk, 0, count);
                        path.StartFigure();
                        path.AddLines(chunk);
                        nPoints += count;
                        start += count - 1;
                    }
                }
            }
            GC.KeepAlive(this);
            return paths;
        }

        /// <summary>
        /// Transformiert die einzelnen Punkte in den übergebenen Array
        /// </summary>
        public static PolyPolylineF Transform(PolyPolylineF pp, PointArrayFTransformation transform)
        {
            if (pp == null)
            {
                return null;
            }
            return new PolyPolylineF(pp.GetLines().Select(l => transform((PointF[])l.Clone())).ToList());
        }

        /// <summary>
        /// Transformiert die einzelnen Punkte in den übergebenen Array
        /// </summary>
        public static PolyPolylineF Transform(PolyPolylineF pp, PointFTransformation transform)
        {
            if (pp == null)
            {
                return null;
            }
            return new PolyPolylineF(pp.GetLines().Select(l => l.Select(p => transform(p)).ToArray()).ToList());
        }

        /// <summary>
        /// Transformiert die einzelnen Punkte in den übergebenen Array
        /// </summary>
        public static PolyPolylineF Transform(PolyPolylineF pp, Matrix m)
        {
            if (pp == null)
            {
                return null;
            }
            return new PolyPolylineF(pp.GetLines().Select(l => PolygonF.TransformPoints(l, m)).ToList());
        }

        /// <summary>
        /// Führt die Vereinigung zweier PolyPolylines durch.
        /// </summary>
        public static PolyPolylineF Union(PolyPolylineF poly1, PolyPolylineF poly2)
        {
            return Union(new PolyPolylineF[] { poly1, poly2 });
        }

        /// <summary>
        /// Vereinigt die Linien: gemeinsame Stücke bleiben einmal erhalten, aneinanderstoßende Linien
        /// werden verbunden.
        /// </summary>
        [Description("Vereinigt die Linien: gemeinsame Stücke bleiben einmal erhalten, aneinanderstoßende Linien werden verbunden.")]
        public static PolyPolylineF Union(IEnumerable<PolyPolylineF> polys)
        {
            List<PointF[]> lines = new List<PointF[]>();
            foreach (PolyPolylineF pp in polys)
            {
                if (pp != null)
                {
                    lines.AddRange(pp.GetLines());
                }
            }
            return new PolyPolylineF(GeometryKernel.CFPolyPolyline_unite(lines));
        }
        #endregion
    }
}
