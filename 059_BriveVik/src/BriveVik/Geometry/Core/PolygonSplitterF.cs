using System;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Zerlegt die Ränder der hinzugefügten Flächen in Grenzlinien zwischen je zwei Nachbarn.
    /// </summary>
    public partial class PolygonSplitterF
    {
        public PolygonSplitterF()
        {
            this.Clear();
        }

        ~PolygonSplitterF()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Gibt den nativen Splitter frei; ein zweiter Aufruf tut nichts.
        /// </summary>
        protected unsafe void Destroy()
        {
            if (this.m_pCFPolygonSplitter != null)
            {
                NativeMethods.DestroyPolygonSplitter(this.m_pCFPolygonSplitter);
                NativeMethods.delete((void*)this.m_pCFPolygonSplitter, 184UL);
                this.m_pCFPolygonSplitter = null;
            }
            this.m_bSplittedValid = false;
        }

        public partial class ResultingPolylineF
        {
            /// <summary>
            /// Liest die Grenzlinie nResult; die Tag-Ids werden über die Liste des Splitters zu Tags
            /// (Id 0: außerhalb aller Flächen, Tag null).
            /// </summary>
            private unsafe void Init(PolygonSplitterF splitter, ulong nResult)
            {
                long leftId;
                long rightId;
                splitter.CheckUnmanaged();
                PointF[] points = NativeMethods.GetPolygonSplitterResult(splitter.m_pCFPolygonSplitter, nResult, out leftId, out rightId);
                this.m_polyline = new PolylineF(points);
                this.m_leftTag = splitter.m_tagsToId[(int)leftId];
                this.m_rightTag = splitter.m_tagsToId[(int)rightId];
                GC.KeepAlive(splitter);
            }
        }
    }
}
