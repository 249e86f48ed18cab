/*
 * Answers which elements of a geographic structure neighbour a given key. It builds a Voronoi
 * diagram over the elements' representative points and records both ends of every generated link
 * as neighbours of each other. The adjacency is built on the first GetNeighbours call and cached
 * by key. The cache is dropped by Invalidate, by a comparer change, or when the attached structure
 * reports a physical map change. Setting Struktur moves that subscription from the old structure
 * to the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Comparison;
using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.SpecialSupports.Helper
{
    /// <summary>
    /// Basic implementation based on voronoi cells.
    /// </summary>
    public class PointsNeighbourIterator : INeighbourIterator, IDisposable
    {
        IGeographicStructure m_structure;
        public IEqualityComparer<object> m_comparer = LTGeneralKeyComparer.Instance;

        /// <summary>
        /// Key to neighbouring keys; null means not built yet. Keys are compared with Comparer.
        /// </summary>
        System.Collections.Generic.Dictionary<object, System.Collections.Generic.List<object>> m_cache;

        public PointsNeighbourIterator()
        {
        }

        public void Dispose()
        {
            // Setting Struktur to null unsubscribes from the structure's change event.
            Struktur = null;
        }

        public IGeographicStructure Struktur
        {
            get { return m_structure; }
            set
            {
                // Detach must run while m_structure still holds the old structure; otherwise that
                // structure keeps its subscription.
                DetachStruktur();
                m_structure = value;
                AttachStruktur();
            }
        }

        void AttachStruktur()
        {
            if (Struktur == null)
                return;

            {
                var pmb = Struktur as IPhysicalMapBound;
                if (pmb != null)
                {
                    pmb.PhysicalMapChanged += new System.EventHandler(pmb_PhysicalMapChanged);
                }
            }
        }

        void DetachStruktur()
        {
            if (Struktur == null)
                return;

            {
                var pmb = Struktur as IPhysicalMapBound;
                if (pmb != null)
                {
                    // A new delegate can be removed because delegates to the same method on the
                    // same object compare equal.
                    pmb.PhysicalMapChanged -= new System.EventHandler(pmb_PhysicalMapChanged);
                }
            }
        }

        void pmb_PhysicalMapChanged(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }

        public IEqualityComparer<object> Comparer
        {
            get { return m_comparer; }
            set
            {
                // The cache has to go because its keys were hashed with the old comparer.
                m_comparer = value;
                Invalidate();
            }
        }

        public void Invalidate()
        {
            m_cache = null;
        }

        void AddNachbarschaft(object from, object to)
        {
            System.Collections.Generic.List<object> ownList;
            if (!m_cache.TryGetValue(from, out ownList))
            {
                ownList = new System.Collections.Generic.List<object>();
                m_cache[from] = ownList;
            }

            ownList.Add(to);
        }

        void Build()
        {
            m_cache = new System.Collections.Generic.Dictionary<object, System.Collections.Generic.List<object>>((int)Struktur.Elements.Count, Comparer);

            {
                System.Collections.Generic.HashSet<PointF> alreadyHandled = new System.Collections.Generic.HashSet<PointF>();
                VoronoiCreatorF vcf = new BriveVik.Geometry.VoronoiCreatorF();
                foreach (ILayerElement lm in Struktur.Elements)
                {
                    PointF lmPt = lm.RepresentativePoint;
                    // An element whose representative point matches an earlier element's point is
                    // left out of the diagram, so it gets no neighbours; only the first element at
                    // that point gets entries.
                    if (alreadyHandled.Contains(lmPt))
                        continue;

                    VoronoiPoint vp = new VoronoiPoint();
                    vp.m_fpt = lm.RepresentativePoint;
                    // RootKey maps a diagram vertex back to its element.
                    vp.RootKey = lm.Key;

                    vcf.Add(vp);
                    alreadyHandled.Add(lmPt);
                }

                foreach (var vpl in vcf.Generate(Struktur.ParentPlacement))
                {
                    // The cast depends on the generator handing back the VoronoiPoint instances
                    // added above.
                    VoronoiPoint vpFrom = (VoronoiPoint)(object)vpl.StartPoint;
                    VoronoiPoint vpTo = (VoronoiPoint)(object)vpl.EndPoint;

                    // Each link is recorded in both directions, so the relation is symmetric.
                    AddNachbarschaft(vpFrom.RootKey, vpTo.RootKey);
                    AddNachbarschaft(vpTo.RootKey, vpFrom.RootKey);

                }
                vcf.Dispose();
            }
        }

        public bool SupportsGetNeighbours
        {
            get { return true; }
        }

        public System.Collections.IEnumerable GetNeighbours(object key)
        {
            if (m_cache == null)
                Build();

            System.Collections.Generic.List<object> result;
            // An unknown key gives an empty array, not null.
            if (!m_cache.TryGetValue(key, out result))
                return new object[0];

            return result;
        }

        /// <summary>
        /// Diagram input point that carries its element's key. CompareTo orders by X, then Y: (1,5)
        /// comes before (2,0), and (2,0) before (2,3).
        /// </summary>
        class VoronoiPoint : IPointF, IComparable
        {
            protected internal PointF m_fpt;

            public object RootKey;

            public float X
            {
                get { return m_fpt.X; }
                set { m_fpt.X = value; }
            }

            public float Y
            {
                get { return m_fpt.Y; }
                set { m_fpt.Y = value; }
            }

            public static implicit operator PointF(VoronoiPoint vp)
            {
                return vp.m_fpt;
            }

            #region IComparable Members

            public int CompareTo(object obj)
            {
                VoronoiPoint vp2 = obj as VoronoiPoint;
                int i = this.m_fpt.X.CompareTo(vp2.m_fpt.X);
                if (i != 0)
                    return i;

                i = this.m_fpt.Y.CompareTo(vp2.m_fpt.Y);
                return i;
            }

            #endregion
        }
    }

}
