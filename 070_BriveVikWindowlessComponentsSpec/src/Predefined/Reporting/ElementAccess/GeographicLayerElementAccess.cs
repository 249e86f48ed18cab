/*
 * Exposes the elements of a geographic layer's logical layer by unsigned index, giving for each
 * its placement rectangle, shape, key, display name and visibility. Every accessor reads the Layer
 * property at call time, so assigning a new layer redirects all later calls. A null Layer or
 * LogicalLayer yields RectangleF.Empty, null or an empty string instead of a value. IsVisible
 * combines the element's PartiallyVisible flag with a test of its transformed bounds against the
 * viewport.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using BriveVik.Common.Hierarchy;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.ElementAccess {
    class GeographicLayerElementAccess : IVirtualElementAccess {
        GeographicLayer m_gl = null;
        public GeographicLayerElementAccess(GeographicLayer gl) {
            m_gl = gl;
        }

        public GeographicLayer Layer {
            get {
                return m_gl;
            }
            set {
                m_gl = value;
            }
        }
        public RectangleF GetBounds(uint n) {
            return Layer?.LogicalLayer?.Elements[n]?.ParentPlacement ?? RectangleF.Empty;
        }

        public PolyPolygonF GetShape(uint n) {
            return Layer?.LogicalLayer?.Elements[n]?.Shape;
        }
        public object IndexToKey(uint n) {
            return Layer?.LogicalLayer?.Elements[n]?.Key;
        }

        /// <summary>
        /// An element that implements IAreaNameProvider supplies its AreaName; any other element
        /// falls back to ToString, and a missing element gives an empty string.
        /// </summary>
        public string GetSimpleName(uint n) {
            var element = Layer?.LogicalLayer?.Elements[n];
            var x = element as IAreaNameProvider;
            if( x != null ) {
                return x.AreaName;
            }
            return element?.ToString() ?? string.Empty;
        }

        public bool InternalIsValid() {
            return Layer != null;
        }
        /// <summary>
        /// Returns true only when the element exists, is flagged partially visible, and its
        /// transformed bounds both touch the viewport and have a non-empty area.
        /// </summary>
        public bool IsVisible(uint n) {
            var element = Layer?.LogicalLayer?.Elements[n];
            if( element == null )
                return false;
            if( element.PartiallyVisible == false )
                return false;
            // ParentPlacement is passed through the layer's Transform before the test, so the
            // viewport comparison is made on the transformed rectangle.
            RectangleF bounds = element.ParentPlacement;
            bounds = bounds.TransformRect(Layer.Transform);
            if( !bounds.IntersectsWith(this.Layer.GeographicArea.Viewport.Bounds) )
                return false;
            // A rectangle can touch the viewport yet have zero area; this check rejects such an
            // element even though the intersection test passed.
            if( bounds.IsAreaEmpty() )
                return false;
            return true;
        }
    }
}
