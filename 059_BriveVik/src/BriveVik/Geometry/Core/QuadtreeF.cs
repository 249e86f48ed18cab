using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using BriveVik.Geometry.Interop;

namespace BriveVik.Geometry
{
    internal partial class QuadtreeNativeStateHandle
    {
        internal QuadtreeNativeStateHandle()
            : base(IntPtr.Zero, true)
        {
        }

        /// <summary>
        /// Uebernimmt den nativen Zustand; ReleaseHandle gibt ihn wieder frei.
        /// </summary>
        internal unsafe void Attach(QuadtreeFNativeState* pState)
        {
            this.SetHandle((IntPtr)pState);
        }
    }

    public partial class QuadtreeF
    {
        #region Konstruktoren
        /// <summary>
        /// Erzeugt einen leeren Quadtree. Vor dem ersten Insert muss der GeometryInformationProvider gesetzt sein.
        /// </summary>
        public unsafe QuadtreeF()
        {
            this.m_nativeState = new QuadtreeNativeStateHandle();
            QuadtreeFNativeState* pState = (QuadtreeFNativeState*)Module1.@new(24UL);
            pState->quadtree = (long)GeometryKernel.CFQuadtree_create();
            pState->provider = 0L;
            pState->reserved = 0L;
            this.m_nativeState.Attach(pState);
            this.Init();
        }
        #endregion

        #region Öffentliche Methoden
        /// <summary>
        /// Bereitet den Baum auf den Bereich bounds mit nTiefe Unterteilungsebenen vor.
        /// </summary>
        [Description("Bereitet den Baum auf den Bereich bounds mit nTiefe Unterteilungsebenen vor.")]
        public unsafe void Precalc(RectangleF bounds, int nTiefe)
        {
            CFRect rect;
            rect.left = bounds.Left;
            rect.top = bounds.Top;
            rect.right = bounds.Right;
            rect.bottom = bounds.Bottom;
            Module1.ada(this.GetQuadtree(), &rect, (ulong)Math.Max(0, nTiefe));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fügt das Objekt mit dem Schlüssel key ein; sein Rechteck liefert der GeometryInformationProvider.
        /// </summary>
        [Description("Fügt das Objekt mit dem Schlüssel key ein; sein Rechteck liefert der GeometryInformationProvider.")]
        public unsafe void Insert(object key)
        {
            IQuadtreeFGeometryInformationProvider provider = this.GetProvider();
            RectangleF bounds = provider.GetBoundingBox(key);
            GeometryKernel.CFQuadtree_insert(this.GetQuadtree(), key, bounds);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Liefert die Schlüssel der Objekte, die das Rechteck berühren.
        /// </summary>
        [Description("Liefert die Schlüssel der Objekte, die das Rechteck berühren.")]
        public unsafe IEnumerable<object> GetTouched(RectangleF bereich, TouchedCheckModes mode)
        {
            List<object> result = new List<object>();
            foreach (KeyValuePair<object, RectangleF> entry in GeometryKernel.CFQuadtree_query(this.GetQuadtree(), bereich))
            {
                // Bounding boxes that only share an edge do not count (RectangleF.IntersectsWith).
                if (!entry.Value.IntersectsWith(bereich) && !IsDegenerateInside(entry.Value, bereich))
                {
                    continue;
                }
                if (mode == TouchedCheckModes.BoundingBox)
                {
                    result.Add(entry.Key);
                    continue;
                }
                PolyPolygonF shape = this.GetProvider().GetPolyPolygon(entry.Key);
                if (shape == null || shape.IsEmpty || shape.Touches(new PolyPolygonF(bereich)))
                {
                    result.Add(entry.Key);
                }
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Liefert die Schlüssel der Objekte, deren Fläche den Punkt enthält.
        /// </summary>
        [Description("Liefert die Schlüssel der Objekte, deren Fläche den Punkt enthält.")]
        public unsafe IEnumerable<object> Pick(PointF punkt)
        {
            List<object> result = new List<object>();
            RectangleF probe = new RectangleF(punkt.X, punkt.Y, 0f, 0f);
            foreach (KeyValuePair<object, RectangleF> entry in GeometryKernel.CFQuadtree_query(this.GetQuadtree(), probe))
            {
                PolyPolygonF shape = this.GetProvider().GetPolyPolygon(entry.Key);
                // Without a shape the bounding box decides.
                if (shape == null || shape.IsEmpty || shape.Contains(punkt))
                {
                    result.Add(entry.Key);
                }
            }
            GC.KeepAlive(this);
            return result;
        }
        #endregion

        #region Protected-Helper
        private unsafe CFQuadtree* GetQuadtree()
        {
            return (CFQuadtree*)this.GetNativeState(true)->quadtree;
        }

        private IQuadtreeFGeometryInformationProvider GetProvider()
        {
            if (this.m_geomProvider == null)
            {
                throw new InvalidOperationException("QuadtreeF: GeometryInformationProvider ist nicht gesetzt.");
            }
            return this.m_geomProvider;
        }

        /// <summary>
        /// A box without width or height (a point or a line) that lies in the area counts as touching,
        /// although IntersectsWith says no for it.
        /// </summary>
        private static bool IsDegenerateInside(RectangleF box, RectangleF area)
        {
            return (box.Width <= 0f || box.Height <= 0f)
                && box.Left <= area.Right && area.Left <= box.Right
                && box.Top <= area.Bottom && area.Top <= box.Bottom;
        }
        #endregion
    }
}
