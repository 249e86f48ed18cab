/*
 * Wraps a source structure so that it appears in another spatial reference. Keys, counts, indexes
 * and entity names pass straight through. Each source element is wrapped in a ProjectedElement
 * whose shape and placements are projected through the owner's Project methods. Wrappers are kept
 * per key and rebuilt when the source returns a different element object, and each wrapper
 * computes its projected shape and placement once, on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.EventHandlers;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Layer
{
    /// <summary>
    /// Stellt eine geographische Struktur, die sich nicht selbst umprojizieren kann, in einem anderen
    /// Koordinatensystem dar. Die Elemente werden beim Zugriff projiziert und zwischengespeichert.
    /// </summary>
    internal class SimpleGenericProjectingStructure : IGeographicStructure, ILayerElements
    {
        readonly IGeographicStructure m_source;
        readonly SpatialReference m_projSettings;
        /// <summary>
        /// Stays null when either reference is missing. The Project methods then return their input
        /// unchanged.
        /// </summary>
        readonly BriveVik.Projection.Projection m_projection;
        /// <summary>
        /// Wrappers keyed by element key. Access is locked because elements can be requested from
        /// several places at once.
        /// </summary>
        readonly Dictionary<object, ProjectedElement> m_elements = new Dictionary<object, ProjectedElement>();
        /// <summary>
        /// An empty rectangle marks the value as not yet computed.
        /// </summary>
        RectangleF m_parentPlacement = RectangleF.Empty;

        public SimpleGenericProjectingStructure(IGeographicStructure source, SpatialReference projSettings)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            m_source = source;
            m_projSettings = projSettings;
            if (source.ProjectionSettings != null && projSettings != null)
                m_projection = ProjectionCache.Instance.Get(source.ProjectionSettings, projSettings);
        }

        internal RectangleF Project(RectangleF rect)
        {
            // Empty rectangles and identity projections are returned unchanged. Otherwise the
            // projection transforms the bounds.
            if (m_projection == null || m_projection.IsIdentity || rect.IsEmpty)
                return rect;
            return m_projection.TransformBounds(rect);
        }

        internal PointF Project(PointF pt)
        {
            // A point whose IsEmpty is true is passed through without projection.
            if (m_projection == null || m_projection.IsIdentity || pt.IsEmpty)
                return pt;
            return m_projection.Transform(pt);
        }

        internal PolyPolygonF Project(PolyPolygonF poly)
        {
            // A null polygon is returned as null rather than transformed.
            if (m_projection == null || m_projection.IsIdentity || poly == null)
                return poly;
            return poly.Transform(m_projection);
        }

        ILayerElement Wrap(ILayerElement el)
        {
            if (el == null)
                return null;
            ProjectedElement pe;
            lock (m_elements)
            {
                // The reference comparison with pe.Source rebuilds the wrapper when the source
                // returns a new element object for the same key, so stale projected shapes are not
                // reused.
                if (!m_elements.TryGetValue(el.Key, out pe) || pe.Source != el)
                {
                    pe = new ProjectedElement(this, el);
                    m_elements[el.Key] = pe;
                }
            }
            return pe;
        }

        #region IGeographicStructure

        public ILayerElements Elements
        {
            // The structure is its own element collection, which is why it also implements
            // ILayerElements.
            get { return this; }
        }

        public IPhysicalLayer PhysicalLayer
        {
            get { return m_source.PhysicalLayer; }
        }

        public Type KeyType
        {
            get { return m_source.KeyType; }
        }

        public string GetEntityName(EntityNameArgs args)
        {
            return m_source.GetEntityName(args);
        }

        public SpatialReference ProjectionSettings
        {
            get { return m_projSettings; }
        }

        public RectangleF ParentPlacement
        {
            get
            {
                // If the projected placement is empty, it is computed again on every read, because
                // emptiness is the not-yet-computed marker.
                if (m_parentPlacement.IsEmpty)
                    m_parentPlacement = Project(m_source.ParentPlacement);
                return m_parentPlacement;
            }
        }

        #endregion

        #region ILayerElements

        public LayerElementsRanges Range
        {
            // Range, Count and IndexToKey come straight from the source, because projecting
            // changes no element's identity or order.
            get { return m_source.Elements.Range; }
        }

        public uint Count
        {
            get { return m_source.Elements.Count; }
        }

        public ILayerElement this[uint n]
        {
            // Both indexers wrap the source element. A null from the source stays null.
            get { return Wrap(m_source.Elements[n]); }
        }

        public ILayerElement this[object key]
        {
            get { return Wrap(m_source.Elements[key]); }
        }

        public object IndexToKey(uint n)
        {
            return m_source.Elements.IndexToKey(n);
        }

        public IEnumerator GetEnumerator()
        {
            // Elements are wrapped one by one as enumeration proceeds, reusing cached wrappers.
            foreach (ILayerElement el in m_source.Elements)
                yield return Wrap(el);
        }

        #endregion

        /// <summary>
        /// Ein Element der Quellstruktur mit projizierter Form und Lage.
        /// </summary>
        sealed class ProjectedElement : ILayerElement
        {
            readonly SimpleGenericProjectingStructure m_owner;
            PolyPolygonF m_shape;
            RectangleF m_placement = RectangleF.Empty;

            public ProjectedElement(SimpleGenericProjectingStructure owner, ILayerElement source)
            {
                m_owner = owner;
                Source = source;
            }

            /// <summary>
            /// The original element, which Wrap compares by reference to decide whether the wrapper
            /// is still current.
            /// </summary>
            public ILayerElement Source { get; private set; }

            public event InvalidationHandler Invalidated
            {
                // Handlers are attached directly to the source element's events. The wrapper
                // raises no events of its own.
                add { Source.Invalidated += value; }
                remove { Source.Invalidated -= value; }
            }

            public event ComponentPropertyChangedEventHandler ComponentPropertyChanged
            {
                add { Source.ComponentPropertyChanged += value; }
                remove { Source.ComponentPropertyChanged -= value; }
            }

            public object Key
            {
                get { return Source.Key; }
            }

            public uint Index
            {
                get { return Source.Index; }
            }

            public ILogicalLayer Layer
            {
                get { return Source.Layer; }
            }

            public PointF RepresentativePoint
            {
                // Projected again on every read, without caching, unlike Shape and
                // ParentPlacement.
                get { return m_owner.Project(Source.RepresentativePoint); }
            }

            public bool CanDelete
            {
                // The wrapper never allows deletion, although the Deleted setter writes through to
                // the source.
                get { return false; }
            }

            public bool Deleted
            {
                get { return Source.Deleted; }
                set { Source.Deleted = value; }
            }

            public bool PartiallyVisible
            {
                get { return Source.PartiallyVisible; }
            }

            public RectangleF ParentPlacement
            {
                get
                {
                    if (m_placement.IsEmpty)
                        m_placement = m_owner.Project(Source.ParentPlacement);
                    return m_placement;
                }
            }

            public PolyPolygonF Shape
            {
                get
                {
                    // Cached after the first projection. A null source shape stays null and is
                    // re-queried on each read.
                    if (m_shape == null)
                        m_shape = m_owner.Project(Source.Shape);
                    return m_shape;
                }
            }

            public RectangleF GetOutputBounds(OutputBoundsArgs args)
            {
                // The arguments are ignored, and the projected parent placement serves as the
                // output bounds.
                return ParentPlacement;
            }
        }
    }
}
