/*
 * Builds a spatial index over the virtual children of a layer on first use and answers area and
 * point queries with it. The first read of Quadtree creates the tree, registers this object as its
 * geometry provider, and inserts the Key of each child the layer lists. The tree then asks back
 * through GetPolyPolygon and GetBoundingBox, which find each child by key through Layer.GetVChild.
 * Query results come back as keys, are mapped to children, and keys the layer no longer resolves
 * are dropped. Once built, the tree is not rebuilt here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Maps.Providers;

using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.VirtualChildProvidingLayer.Support
{
    /// <summary>
    /// Implementiert eine Quadtreestruktur über den Container der angegebene
    /// <see cref="IVirtualChildProvidingLayer"/>-Schnittstelle einhält.
    /// </summary>
    public class VirtualChildQuadtree : IQuadtreeFGeometryInformationProvider
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="layer"><see cref="IVirtualChildProvidingLayer"/>
        /// dessen Inhalt adressiert werden soll.</param>
        public VirtualChildQuadtree(IVirtualChildProvidingLayer layer)
        {
            this.Layer = layer;
        }

        public IVirtualChildProvidingLayer Layer { get; private set; }

        public int Count
        {
            get
            {
                // Reports how many children were inserted when the tree was filled. It stays 0
                // until the first query builds the tree.
                return _lastVChildCount;
            }
        }

        private void FillPointTree()
        {
            _lastVChildCount = 0;

            foreach (var nChild in this.Layer.EnumerateVChilds())
            {
                var child = nChild;

                if (child == null)
                {
                    TraceHelper.Assert(false);
                    // A null child is skipped and not counted, so Count matches the keys actually
                    // inserted.
                    continue;
                }

                // Only the key is stored; the tree gets the shape and bounds later through the
                // provider methods below.
                _quadtree.Insert(child.Key);
                _lastVChildCount++;
            }
        }

        private QuadtreeF Quadtree
        {
            get
            {
                if (_quadtree != null)
                    return _quadtree;

                _quadtree = new QuadtreeF();
                // The provider is set before filling, because inserting a key needs the tree to
                // ask for its geometry.
                _quadtree.GeometryInformationProvider = this;

                this.FillPointTree();

                return _quadtree;
            }
        }

        private IEnumerable<IVirtualChild> ToVCEnum(IEnumerable keys)
        {
            // Keys that no longer resolve to a child become null and are filtered out, so callers
            // never get null entries.
            return keys
                .Cast<object>()
                .Select(_key => this.Layer.GetVChild(_key))
                .Where(ConversionExtensions.IsNotNull)
                .Cast<IVirtualChild>();
        }

        public IEnumerable<IVirtualChild> GetIn(RectangleF bereich)
        {
            return ToVCEnum(Quadtree.GetTouched(bereich, TouchedCheckModes.Intersects));
        }

        /// <summary>
        /// Liefert das Objekt an der übergebenen Koordinate.
        /// </summary>
        public IEnumerable<IVirtualChild> GetAt(PointF punkt)
        {
            return ToVCEnum(Quadtree.Pick(punkt));
        }

        PolyPolygonF IQuadtreeFGeometryInformationProvider.GetPolyPolygon(object key)
        {
            var vc = Layer.GetVChild(key);

            var ppb = vc as IPolygonBound;

            // Children that carry their own polygon give their exact shape. Others fall back to
            // their location bounds as one rectangle, and a missing child or location gives an
            // empty shape.
            if (ppb != null)
                return ppb.Shape;

            var locBounds = vc?.Location?.Bounds;
            if (locBounds == null)
                return PolyPolygonF.Empty;

            PolygonF poly = (PolygonF)locBounds;
            return new PolyPolygonF(poly);
        }

        RectangleF IQuadtreeFGeometryInformationProvider.GetBoundingBox(object key)
        {
            var vc = Layer.GetVChild(key);

            var rect = vc?.Location?.Bounds;

            // A missing child or location yields an empty rectangle rather than an exception.
            if (rect == null)
                return RectangleF.Empty;

            return (RectangleF)rect;
        }

        QuadtreeF _quadtree;
        int _lastVChildCount;
    }
}
