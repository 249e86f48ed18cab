using System;
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Verbindet Linien an gemeinsamen Endpunkten zu möglichst langen Linien.
    /// </summary>
    public partial class PolylineFBuilder
    {
        ~PolylineFBuilder()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// capacity: erwartete Anzahl Linien.
        /// </summary>
        private unsafe void Init(int capacity)
        {
            this.m_pPolylineConcatenation = NativeMethods.CreatePolylineConcatenation(capacity);
            // The vector of concatenation objects: three empty pointers (first, last, end).
            StdInterop.ConcatObjectVector* pVector = (StdInterop.ConcatObjectVector*)NativeMethods.@new(24UL);
            pVector->first = 0L;
            pVector->last = 0L;
            pVector->end = 0L;
            this.m_pConcatObjects = pVector;
            this.m_bConcatenated = false;
        }

        /// <summary>
        /// Gibt die nativen Strukturen frei; ein zweiter Aufruf tut nichts.
        /// </summary>
        protected unsafe void Destroy()
        {
            if (this.m_pPolylineConcatenation != null)
            {
                NativeMethods.DeletePolylineConcatenation(this.m_pPolylineConcatenation);
                this.m_pPolylineConcatenation = null;
            }
            if (this.m_pConcatObjects != null)
            {
                NativeMethods.delete((void*)this.m_pConcatObjects, 24UL);
                this.m_pConcatObjects = null;
            }
        }

        /// <summary>
        /// Fügt die Strecke von p1 nach p2 hinzu.
        /// </summary>
        public unsafe void Add(PointF p1, PointF p2)
        {
            this.CheckUnmanaged();
            NativeMethods.AddPolyline(this.m_pPolylineConcatenation, new PointF[] { p1, p2 });
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fügt die Linie hinzu; ihr Index in ConcatenationInfos ist die Zahl der vorher hinzugefügten Linien.
        /// </summary>
        public unsafe void Add(PolylineF polyline)
        {
            if (polyline == null)
            {
                throw new ArgumentNullException("polyline");
            }
            this.CheckUnmanaged();
            NativeMethods.AddPolyline(this.m_pPolylineConcatenation, polyline.Points);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Die verbundenen Linien (nach Concatenate).
        /// </summary>
        public unsafe PolylineF[] Polylines
        {
            get
            {
                this.CheckUnmanaged();
                int count = NativeMethods.GetConcatenatedCount(this.m_pPolylineConcatenation);
                PolylineF[] result = new PolylineF[count];
                for (int i = 0; i < count; i++)
                {
                    result[i] = new PolylineF(NativeMethods.GetConcatenatedPoints(this.m_pPolylineConcatenation, i));
                }
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Je verbundener Linie die eingefügten Linien in ihrer Reihenfolge: AppendStart = vorwärts
        /// (mit ihrem Anfang angehängt), AppendEnd = rückwärts.
        /// </summary>
        public unsafe PolylineFBuilderConcatenationInfo[][] ConcatenationInfos
        {
            get
            {
                this.CheckUnmanaged();
                int count = NativeMethods.GetConcatenatedCount(this.m_pPolylineConcatenation);
                PolylineFBuilderConcatenationInfo[][] result = new PolylineFBuilderConcatenationInfo[count][];
                for (int i = 0; i < count; i++)
                {
                    List<KeyValuePair<int, bool>> parts = NativeMethods.GetConcatenationParts(this.m_pPolylineConcatenation, i);
                    result[i] = new PolylineFBuilderConcatenationInfo[parts.Count];
                    for (int j = 0; j < parts.Count; j++)
                    {
                        PolylineFBuilderConcatenationInfo info = new PolylineFBuilderConcatenationInfo();
                        info.InsertedLineIndex = (uint)parts[j].Key;
                        info.Direction = parts[j].Value ? ConcatenationDirection.AppendEnd : ConcatenationDirection.AppendStart;
                        result[i][j] = info;
                    }
                }
                GC.KeepAlive(this);
                return result;
            }
        }
    }
}
