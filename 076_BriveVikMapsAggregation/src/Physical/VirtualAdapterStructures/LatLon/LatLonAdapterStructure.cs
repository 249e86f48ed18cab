/*
 * Turns elements that a derived class supplies into a geographic structure whose placements come
 * out in ProjectionSettings. The derived class provides a count, per-index data (key, name and a
 * rectangle in source coordinates) and a lookup from key to index. Bounds, picking, the element
 * list and the point-structure snapshot all call GetElementCount and GetElementData afresh, and
 * nothing here caches them. m_projObject keeps the source system and is rebuilt whenever
 * ProjectionSettings changes. GetPlacement uses it for reprojection, while CreatePointStructure
 * converts to WGS84 separately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using BriveVik.Common.EventHandlers;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Physical.VirtualAdapterStructures.LatLon
{
    /// <summary>
    /// Virtuelle Punktstruktur: die Elemente und ihre Lage (Breite/Länge, WGS84) stammen aus einer
    /// anderen Quelle (Tabelle, Analyse), die abgeleitete Klasse liefert sie. Die Struktur gibt die
    /// Lage in <see cref="ProjectionSettings"/> aus und kann so Basisebene einer Aggregationsstruktur sein.
    /// </summary>
    public abstract class LatLonAdapterStructure : IDynamicGeographicStructure, IDisposable
    {
        #region Elementdaten

        /// <summary>
        /// Daten eines Elements
        /// </summary>
        public interface IElementData
        {
            /// <summary>
            /// The key must be accepted by KeyToIndex, because Pick and the element list's key
            /// indexer go from the key back to an index.
            /// </summary>
            object Key { get; }
            string Name { get; }

            /// <summary>
            /// Lage des Elements in den Koordinaten der Quelle (<see cref="m_projObject"/> rechnet sie um);
            /// leer, wenn das Element keine Lage hat
            /// </summary>
            RectangleF ParentPlacement { get; }
        }

        #endregion

        /// <summary>
        /// Holds entity names keyed by the text form of EntityNameArgs; empty values are stored but
        /// GetEntityName ignores them.
        /// </summary>
        private readonly Dictionary<string, string> m_entityNames = new Dictionary<string, string>();
        private SpatialReference m_projectionSettings;

        /// <summary>
        /// Umrechnung aus den Koordinaten der Elemente (Vorgabe WGS84) nach <see cref="ProjectionSettings"/>
        /// </summary>
        protected BriveVik.Projection.Projection m_projObject;

        protected LatLonAdapterStructure()
        {
            // Each instance starts with a fresh GUID text as its name until another is assigned.
            Name = Guid.NewGuid().ToString();
            // Starts as an identity conversion with source and target both WGS84; the
            // ProjectionSettings setter replaces the target.
            m_projObject = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, SpatialReference.LatLonWGS84);
        }

        #region Eigenschaften

        public virtual string Name { get; set; }

        public virtual string Caption { get; set; }

        public IPhysicalLayer PhysicalLayer { get; set; }

        /// <summary>
        /// Koordinatensystem, in dem die Struktur ihre Elemente liefert (Vorgabe WGS84)
        /// </summary>
        public SpatialReference ProjectionSettings
        {
            // A null setting reads as WGS84.
            get { return m_projectionSettings ?? SpatialReference.LatLonWGS84; }
            set
            {
                m_projectionSettings = value;
                // Keeps the existing source system and swaps only the target; assigning null makes
                // the getter's WGS84 fallback the target.
                m_projObject = ProjectionCache.Instance.Get(m_projObject.Source, ProjectionSettings);
            }
        }

        public Type KeyType
        {
            get { return GetKeyType(); }
        }

        /// <summary>
        /// Returns a new lightweight wrapper on each read; the wrapper holds no element data
        /// itself.
        /// </summary>
        public ILayerElements Elements
        {
            get { return new LatLonAdapterElements(this); }
        }

        /// <summary>
        /// Ausdehnung aller Elemente in <see cref="ProjectionSettings"/>
        /// </summary>
        public RectangleF ParentPlacement
        {
            get
            {
                RectangleF result = RectangleF.Empty;
                uint count = GetElementCount();
                for (uint n = 0; n < count; n++)
                {
                    RectangleF r = GetPlacement(GetElementData(n));
                    // An element counts as unplaced only when its rectangle is empty and sits at
                    // the origin, so an empty rectangle away from the origin still enlarges the
                    // bounds.
                    if (r.IsEmpty && r.Location.IsEmpty)
                        continue;
                    // The first placement is taken as it is and later ones are united with it; for
                    // example, (10,50, 1x1) and (12,48, 2x2) give (10,48, 4x3).
                    result = result.IsEmpty && result.Location.IsEmpty ? r : RectangleF.Union(result, r);
                }
                return result;
            }
        }

        #endregion

        #region Namen

        public string GetEntityName(EntityNameArgs args)
        {
            string name;
            // Lookup order is the requested kind, then the plural entry, then the built-in
            // default. For example, with only Plural set to "Filialen", asking for Caption also
            // returns "Filialen".
            if (m_entityNames.TryGetValue(Convert.ToString(args), out name) && !string.IsNullOrEmpty(name))
                return name;
            if (m_entityNames.TryGetValue(Convert.ToString(EntityNameArgs.Plural), out name) && !string.IsNullOrEmpty(name))
                return name;
            // Any kind other than Plural gets the singular default.
            return Equals(args, EntityNameArgs.Plural) ? "Standorte" : "Standort";
        }

        public void SetEntityName(EntityNameArgs args, string name)
        {
            // Overwrites any earlier name for the same kind; a null or empty name in effect clears
            // it for lookups.
            m_entityNames[Convert.ToString(args)] = name;
        }

        #endregion

        #region Elemente (von der abgeleiteten Klasse geliefert)

        protected abstract Type GetKeyType();

        /// <summary>
        /// Every query below reads the count again, so it may differ between calls.
        /// </summary>
        protected abstract uint GetElementCount();

        /// <summary>
        /// Laufende Nummer des Elements oder uint.MaxValue, wenn der Schlüssel unbekannt ist
        /// </summary>
        protected abstract uint KeyToIndex(object key);

        /// <summary>
        /// May return null; every caller here treats null as an element without data or placement.
        /// </summary>
        protected abstract IElementData GetElementData(uint n);

        /// <summary>
        /// Lage eines Elements in <see cref="ProjectionSettings"/>
        /// </summary>
        protected RectangleF GetPlacement(IElementData ed)
        {
            if (ed == null)
                return RectangleF.Empty;
            RectangleF r = ed.ParentPlacement;
            if (r.IsEmpty && r.Location.IsEmpty)
                return RectangleF.Empty;
            // When the source and target systems match, the rectangle is returned without
            // transformation.
            if (ProjectionComparer.Instance.Equals(m_projObject.Source, ProjectionSettings))
                return r;
            // Only two opposite corners are transformed, and the result is rebuilt from their
            // minimum and maximum because the transform may reverse an axis. For example, corners
            // mapped to (100,300) and (120,280) give left 100, top 280, right 120, bottom 300.
            PointF[] pts = m_projObject.Transform(new[] { r.Location, new PointF(r.Right, r.Bottom) });
            return RectangleF.FromLTRB(Math.Min(pts[0].X, pts[1].X), Math.Min(pts[0].Y, pts[1].Y),
                Math.Max(pts[0].X, pts[1].X), Math.Max(pts[0].Y, pts[1].Y));
        }

        /// <summary>
        /// Schlüssel der Elemente an der Pickposition (in <see cref="ProjectionSettings"/>); die Toleranz
        /// vergrößert die Lage der Elemente
        /// </summary>
        protected virtual IEnumerable GetPickedElementKeys(PickArgs pickArgs)
        {
            var result = new List<object>();
            // A negative tolerance is treated as zero.
            float tol = Math.Max(pickArgs.Toleranz, 0f);
            uint count = GetElementCount();
            for (uint n = 0; n < count; n++)
            {
                IElementData ed = GetElementData(n);
                RectangleF r = GetPlacement(ed);
                if (r.IsEmpty && r.Location.IsEmpty)
                    continue;
                r.Inflate(tol, tol);
                // Edges are inclusive, so with zero tolerance a point exactly on an element's
                // border is still a hit.
                if (pickArgs.Point.X >= r.Left && pickArgs.Point.X <= r.Right && pickArgs.Point.Y >= r.Top && pickArgs.Point.Y <= r.Bottom)
                    result.Add(ed.Key);
            }
            // Keys come back in index order.
            return result;
        }

        /// <summary>
        /// Elemente an der Pickposition
        /// </summary>
        public IEnumerable<ILayerElement> Pick(PickArgs pickArgs)
        {
            var elements = new LatLonAdapterElements(this);
            // The keys are computed only when enumeration starts, and any key that the key indexer
            // cannot resolve is skipped.
            foreach (object key in GetPickedElementKeys(pickArgs))
            {
                ILayerElement e = elements[key];
                if (e != null)
                    yield return e;
            }
        }

        /// <summary>
        /// Schreibgeschützte Punktstruktur mit den aktuellen Elementen (Lage in WGS84), z. B. zur Anzeige
        /// </summary>
        public PointStructure CreatePointStructure()
        {
            var ps = new PointStructure();
            ps.Name = Name;
            ps.Caption = Caption ?? Name;
            // Both entity names are resolved now, including their fallbacks, so the snapshot keeps
            // fixed texts.
            ps.SetEntityName(EntityNameArgs.Caption, GetEntityName(EntityNameArgs.Caption));
            ps.SetEntityName(EntityNameArgs.Plural, GetEntityName(EntityNameArgs.Plural));
            // The snapshot reports the same ProjectionSettings, but the points written below are
            // WGS84 coordinates converted from the source system, not from the target.
            ps.ProjectionSettings = ProjectionSettings;
            BriveVik.Projection.Projection toWgs84 = ProjectionCache.Instance.Get(m_projObject.Source, SpatialReference.LatLonWGS84);
            // When the source is WGS84, the per-point transform is skipped.
            bool identity = ProjectionComparer.Instance.Equals(m_projObject.Source, SpatialReference.LatLonWGS84);
            PointStructureBase.IElementDataWriter w = ps.GetDataWriter();
            uint count = GetElementCount();
            for (uint n = 0; n < count; n++)
            {
                IElementData ed = GetElementData(n);
                // An element is left out entirely when it has no data or the writer does not
                // accept its key.
                if (ed == null || !w.AddElement(ed.Key))
                    continue;
                w.SetElementName(ed.Key, ed.Name);
                RectangleF r = ed.ParentPlacement;
                // An element without a placement keeps its name but gets no position.
                if (r.IsEmpty && r.Location.IsEmpty)
                    continue;
                // The rectangle's centre becomes the point; for example, (10,20) with size 2x4
                // gives (11,22).
                PointF p = new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
                w.SetElementLatLonParentPlacement(ed.Key, identity ? p : toWgs84.Transform(p));
            }
            // This is set last, after all writes through the data writer.
            ps.ReadOnly = true;
            return ps;
        }

        #endregion

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// This is also the text the physical map uses as its name when Name is null.
        /// </summary>
        public override string ToString()
        {
            return Caption ?? Name;
        }

        #region Elementliste

        /// <summary>
        /// Elementliste der Struktur; Elemente entstehen bei jedem Zugriff neu.
        /// </summary>
        private sealed class LatLonAdapterElements : ILayerElements
        {
            private readonly LatLonAdapterStructure m_owner;

            public LatLonAdapterElements(LatLonAdapterStructure owner)
            {
                m_owner = owner;
            }

            public LayerElementsRanges Range
            {
                get { return LayerElementsRanges.None; }
            }

            public uint Count
            {
                // The count is read live from the owner on each access.
                get { return m_owner.GetElementCount(); }
            }

            public ILayerElement this[uint n]
            {
                // An index out of range gives null, not an exception.
                get { return n < Count ? new LatLonAdapterElement(m_owner, n) : null; }
            }

            public ILayerElement this[object key]
            {
                get
                {
                    uint n = m_owner.KeyToIndex(key);
                    // A return of uint.MaxValue from KeyToIndex marks an unknown key, which gives
                    // null.
                    return n == uint.MaxValue ? null : new LatLonAdapterElement(m_owner, n);
                }
            }

            public object IndexToKey(uint n)
            {
                // Null element data maps to a null key.
                IElementData ed = m_owner.GetElementData(n);
                return ed == null ? null : ed.Key;
            }

            public IEnumerator GetEnumerator()
            {
                // Count is read again on every step, so if elements disappear during enumeration
                // the loop ends early.
                for (uint n = 0; n < Count; n++)
                    yield return this[n];
            }
        }

        /// <summary>
        /// Ein Element der Struktur (nur lesend)
        /// </summary>
        private sealed class LatLonAdapterElement : ILayerElement
        {
            private readonly LatLonAdapterStructure m_owner;
            /// <summary>
            /// Only the index is stored, and every property read fetches the data from the owner.
            /// The element therefore follows source changes and shows different data if indices
            /// shift.
            /// </summary>
            private readonly uint m_index;

            public LatLonAdapterElement(LatLonAdapterStructure owner, uint n)
            {
                m_owner = owner;
                m_index = n;
            }

            /// <summary>
            /// Handlers are accepted and dropped, and these events never fire.
            /// </summary>
            public event InvalidationHandler Invalidated { add { } remove { } }
            public event ComponentPropertyChangedEventHandler ComponentPropertyChanged { add { } remove { } }

            private IElementData Data
            {
                get { return m_owner.GetElementData(m_index); }
            }

            [Browsable(false)]
            public object Key
            {
                get { return Data == null ? null : Data.Key; }
            }

            public string Name
            {
                get { return Data == null ? null : Data.Name; }
            }

            [Browsable(false)]
            public uint Index
            {
                get { return m_index; }
            }

            [Browsable(false)]
            public ILogicalLayer Layer
            {
                get { return null; }
            }

            [Browsable(false)]
            public PointF RepresentativePoint
            {
                get
                {
                    RectangleF r = ParentPlacement;
                    // Uses the centre of ParentPlacement; for an element without a placement this
                    // is the centre of an empty rectangle.
                    return new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
                }
            }

            [Browsable(false)]
            public RectangleF ParentPlacement
            {
                get { return m_owner.GetPlacement(Data); }
            }

            [Browsable(false)]
            public PolyPolygonF Shape
            {
                get
                {
                    var pp = new PolyPolygonF();
                    RectangleF r = ParentPlacement;
                    // An unplaced element gets an empty polygon.
                    if (!(r.IsEmpty && r.Location.IsEmpty))
                        pp.Add(new PolyPolygonF(r));
                    return pp;
                }
            }

            public RectangleF GetOutputBounds(OutputBoundsArgs args)
            {
                return ParentPlacement;
            }

            [Browsable(false)]
            public bool CanDelete
            {
                get { return false; }
            }

            [Browsable(false)]
            public bool Deleted
            {
                // Reports deleted once the owner no longer has data for this index; the setter
                // ignores assignments.
                get { return Data == null; }
                set { }
            }

            [Browsable(false)]
            public bool PartiallyVisible
            {
                get { return true; }
            }

            public override string ToString()
            {
                return Name ?? string.Empty;
            }
        }

        #endregion
    }
}
