/*
 * Wraps the host analysis layer for COM and script callers, giving access to its virtual children
 * and selecting them by geometry. Analysis, MapComponent and MapLayer turn host objects reached
 * from the layer into wrappers through Creator, while the child accessors go through the layer's
 * virtual-child interface. The three GetBy methods share one pattern: AllChilds walks the children
 * by index, a predicate on each child's location filters them, and ToArray wraps the survivors
 * into a WindowlessComponentArray. HasClip and ElementInfos probe the component for optional host
 * interfaces and fall back to false or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;
using Easymap.AddIn.Common;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using LtDrawing = BriveVik.Drawing;
using Lt = BriveVik.WindowlessComponents;
using PointF = Easymap.AddIn.Common.Graphics.PointF;
using RectangleF = Easymap.AddIn.Common.Graphics.RectangleF;
using PointArray = Easymap.AddIn.Common.Graphics.PointArray;
using WindowlessComponent = Easymap.AddIn.Common.WindowlessComponent;

namespace Easymap.AddIn.Analyse
{
    /// <summary>
    /// The layer that draws an analysis in a map. Its children (areas, symbols, charts) are the
    /// layer's virtual children, reached by key or index.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IAnalysisLayer))]
    [ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
    public class AnalysisLayer : WindowlessComponent, COM.IAnalysisLayer
    {
        internal AnalysisLayer()
        { }

        /// <summary>
        /// The component must be a host analysis layer; a wrapper around anything else throws
        /// InvalidCastException here and in VirtualChilds, since both are direct casts of the same
        /// Component.
        /// </summary>
        private BriveVik.Maps.Analysis.Layers.IAnalysisLayer EMAnalysisLayer
        {
            get { return (BriveVik.Maps.Analysis.Layers.IAnalysisLayer)Component; }
        }

        private IVirtualChildProvidingLayer VirtualChilds
        {
            get { return (IVirtualChildProvidingLayer)Component; }
        }

        /// <summary>
        /// Walks up the host tree to the nearest enclosing GeographicArea; MapComponent wraps it,
        /// and GetByRadius takes its projection from it.
        /// </summary>
        private GeographicArea GeographicArea
        {
            get { return Lt.WindowlessComponentExtensionMethods.FindTypedParent<GeographicArea>(Component); }
        }

        public Analysis Analysis
        {
            // The analysis is wrapped with the document as context, while the map and map layer
            // wrappers keep this layer's WrapperContext.
            get { return Creator.Current.CreateWrapper(EMAnalysisLayer.Analysis, Document, false) as Analysis; }
        }

        public Mapping.Map MapComponent
        {
            get { return Creator.Current.CreateWrapper(GeographicArea, WrapperContext, false) as Mapping.Map; }
        }

        /// <summary>
        /// The map layer a map based analysis colours or places its symbols on; null for record
        /// based analyses.
        /// </summary>
        public Mapping.MapLayer MapLayer
        {
            get
            {
                // Only map based analyses carry a map layer; any other analysis type takes the
                // early null return.
                var analysis = EMAnalysisLayer.Analysis as BriveVik.Maps.Analysis.Mapbased.MapBasedAnalysis;
                if (analysis == null) return null;
                return Creator.Current.CreateWrapper(analysis.Layer, WrapperContext, false) as Mapping.MapLayer;
            }
        }

        private WindowlessComponent Wrap(IVirtualChild child)
        {
            return CreateWrapper(child as Lt.WindowlessComponent);
        }

        public WindowlessComponent GetChildForKey(object key)
        {
            return Wrap(VirtualChilds.GetVChild(key));
        }

        public WindowlessComponent GetChildForIndex(int index)
        {
            return Wrap(VirtualChilds.GetVChild(index));
        }

        public int GetChildCount()
        {
            return VirtualChilds.VChildCount;
        }

        public object GetKeyForChild(WindowlessComponent child)
        {
            if (child == null) throw new ArgumentNullException("child");
            // The child must wrap a host object that is an IVirtualChild; a wrapper of any other
            // component fails the cast with InvalidCastException.
            return ((IVirtualChild)child.Component).Key;
        }

        public int GetIndexForChild(WindowlessComponent child)
        {
            if (child == null) throw new ArgumentNullException("child");
            // Same cast as GetKeyForChild, reading the child's position instead of its key.
            return ((IVirtualChild)child.Component).Index;
        }

        private IEnumerable<IVirtualChild> AllChilds
        {
            get
            {
                // Children are fetched one by one by index and null entries are skipped, so the
                // sequence can be shorter than VChildCount; it is lazy and is walked anew by each
                // query that enumerates it.
                var layer = VirtualChilds;
                for (int i = 0; i < layer.VChildCount; i++)
                {
                    var child = layer.GetVChild(i);
                    if (child != null) yield return child;
                }
            }
        }

        private WindowlessComponentArray ToArray(IEnumerable<IVirtualChild> childs)
        {
            // OfType drops virtual children that are not windowless components before anything is
            // wrapped.
            return CreateArray(childs.OfType<Lt.WindowlessComponent>());
        }

        /// <summary>
        /// Contains takes the children whose bounding box lies in the circle, otherwise those that
        /// hold the centre or whose bounding box comes within the radius. The radius is in the
        /// map's units (metres for metric projections).
        /// </summary>
        public WindowlessComponentArray GetByRadius(float wgs84Lat, float wgs84Lon, float radiusInMeters, HitTestMode hitTestMode)
        {
            // The WGS84 point is passed as longitude then latitude, that is x then y, and
            // projected into the map's coordinates, in which every distance below is measured.
            var c = GeographicArea.ProjectionObject.Transform(new LtDrawing.PointF(wgs84Lon, wgs84Lat));
            Func<float, float, double> dist = (x, y) => Math.Sqrt((x - c.X) * (x - c.X) + (y - c.Y) * (y - c.Y));
            IEnumerable<IVirtualChild> found;
            if (hitTestMode == HitTestMode.Contains)
            {
                found = AllChilds.Where(e =>
                {
                    var b = e.Location.Bounds;
                    // A circle is convex, so the bounding box lies inside it exactly when all four
                    // of its corners do.
                    return dist(b.Left, b.Top) <= radiusInMeters && dist(b.Right, b.Top) <= radiusInMeters
                        && dist(b.Left, b.Bottom) <= radiusInMeters && dist(b.Right, b.Bottom) <= radiusInMeters;
                });
            }
            else
            {
                found = AllChilds.Where(e =>
                {
                    // A location that holds the centre is taken at once, without any distance
                    // test.
                    if (e.Location.Contains(c)) return true;
                    var b = e.Location.Bounds;
                    // Clamping the centre into the box gives the box point nearest to it: with
                    // bounds 0 to 10 on both axes and a centre at (15, 5), x becomes 10 and y
                    // stays 5, a distance of 5, so a radius of 5 takes the child.
                    float x = Math.Max(b.Left, Math.Min(c.X, b.Right));
                    float y = Math.Max(b.Top, Math.Min(c.Y, b.Bottom));
                    return dist(x, y) <= radiusInMeters;
                });
            }
            return ToArray(found);
        }

        /// <summary>
        /// The rectangle is in the map's coordinates.
        /// </summary>
        public WindowlessComponentArray GetByRect(RectangleF rect, HitTestMode hitTestMode)
        {
            var r = ((System.Drawing.RectangleF)rect).FromGDI();
            // Any mode other than Contains tests intersection, so the child's bounding box needs
            // only to overlap the rectangle.
            IEnumerable<IVirtualChild> found = hitTestMode == HitTestMode.Contains
                ? AllChilds.Where(e => r.Contains(e.Location.Bounds))
                : AllChilds.Where(e => r.IntersectsWith(e.Location.Bounds));
            return ToArray(found);
        }

        /// <summary>
        /// The polygon is in the map's coordinates. Contains (and Default) takes the children whose
        /// centre lies in it, Touches also those whose bounding box meets it.
        /// </summary>
        public WindowlessComponentArray GetByPolygon(PointArray points, HitTestMode hitTestMode)
        {
            if (points == null) throw new ArgumentNullException("points");
            // The points form one ring, each converted from the GDI point type to the host's
            // before the polygon is built.
            var poly = new BriveVik.Geometry.PolyPolygonF(((System.Drawing.PointF[])points).Select(p => p.FromGDI()).ToArray());
            var bounds = poly.BoundingBox;
            Func<IVirtualChild, LtDrawing.PointF> center = e =>
            {
                var b = e.Location.Bounds;
                // The centre is that of the bounding box: bounds with Left 2, Top 4, Width 6 and
                // Height 2 give (5, 5).
                return new LtDrawing.PointF(b.Left + b.Width / 2, b.Top + b.Height / 2);
            };
            // Touches compares child bounds with the polygon's bounding box, not with the polygon
            // itself, so a child outside the polygon but inside its box is also taken.
            IEnumerable<IVirtualChild> found = hitTestMode == HitTestMode.Touches
                ? AllChilds.Where(e => poly.Contains(center(e)) || bounds.IntersectsWith(e.Location.Bounds))
                : AllChilds.Where(e => poly.Contains(center(e)));
            return ToArray(found);
        }

        public bool HasClip()
        {
            // A geographic layer answers through IsMasked; only other components fall back to the
            // IMaskable check, and a component with neither gives false.
            var layer = Component as GeographicLayer;
            if (layer != null) return layer.IsMasked;
            var maskable = Component as BriveVik.Maps.Providers.Masks.IMaskable;
            return maskable != null && maskable.Mask != null;
        }

        public ElementInfoCollection ElementInfos
        {
            get
            {
                var provider = Component as BriveVik.WindowlessComponents.Special.Predefined.ElementInfo.IElementInfoProvider;
                // Null when the component offers no element information.
                return provider == null ? null : new ElementInfoCollection(provider);
            }
        }

        /// <summary>
        /// Maps the COM interface's GetChildsAt onto the inherited hit test for direct children.
        /// </summary>
        WindowlessComponentArray COM.IAnalysisLayer.GetChildsAt(PointF location, HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
    }
}
