/*
 * Gives the polygons of a PolyPolygonF a count, an indexer and enumeration by passing every read
 * to the wrapped object's PolygonCount and GetPolygon. Both enumerators copy all polygons into an
 * array first and enumerate that array, so they are snapshots taken when enumeration starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Geometry
{
    //Implementierung um partielle Semantik der PolyPolygonF zu veroll-
    //standigen

    public class PolygonFCollection : IEnumerable<PolygonF>
    {
        private PolyPolygonF m_pp;

        internal PolygonFCollection(PolyPolygonF pp)
        {
            m_pp = pp;
        }

        /// <summary>
        /// Anzahl der Polygone
        /// </summary>
        public int Count
        {
            get
            {
                int i = m_pp.PolygonCount;
                // Keeps this collection, and through m_pp the wrapped polygon set, reachable until
                // the read above has finished.
                GC.KeepAlive(this);
                return i;
            }
        }

        /// <summary>
        /// Erfragt ein Polygon
        /// </summary>
        public PolygonF this[int index]
        {
            get {
                PolygonF p = m_pp.GetPolygon(index);
                GC.KeepAlive(this);
                return p;
            }
        }

        #region IEnumerable<PolygonF> Member

        /// <summary>
        /// Builds an array sized from Count, fills it by index through GetPolygon, and returns the
        /// array's enumerator, so later changes to m_pp are not seen.
        /// </summary>
        public virtual IEnumerator<PolygonF> GetEnumerator()
        {
            //Enumeratorsemantik auslesen
            int nCindex = this.Count;
            //Polygon-Array dynamisch bilden
            PolygonF[] arpol = new PolygonF[nCindex];
            for (int i = 0; i < this.Count; i++ )
            {
                PolygonF pol = m_pp.GetPolygon(i);
                GC.KeepAlive(this);
                arpol[i] = pol;
            }

            //Enumerator über das Array bilden
            IEnumerator<PolygonF> enr = Enumerable.Cast<PolygonF>(arpol).GetEnumerator();
            GC.KeepAlive(this);
            return enr;
        }

        #endregion

        #region IEnumerable Member

        public virtual IEnumerator GetPolygonArrayEnumerator()
        {
            //Enumeratorsemantik auslesen
            int nCindex = this.Count;
            //Polygon-Array dynamisch bilden
            PolygonF[] arpol = new PolygonF[nCindex];
            for (int i = 0; i < this.Count; i++)
            {
                PolygonF pol = m_pp.GetPolygon(i);
                GC.KeepAlive(this);
                arpol[i] = pol;
            }

            //Enumerator über das Array bilden
            IEnumerator enr = arpol.GetEnumerator();
            GC.KeepAlive(this);
            return enr;
        }

        /// <summary>
        /// The non-generic interface is routed to the array snapshot built in
        /// GetPolygonArrayEnumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetPolygonArrayEnumerator();
        }

        #endregion
    }
} //BriveVik.Geometry
