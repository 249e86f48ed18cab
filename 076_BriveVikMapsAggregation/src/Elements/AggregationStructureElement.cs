/*
 * Represents one district of an aggregation structure as a layer element identified by a key.
 * Getters read name, fill, location, bounds and shape from the structure, and setters write into
 * the district's data from the structure's DistrictPropertyStore and then raise Invalidated with
 * the element's current bounds. Without a structure or store every setter is a no-op and getters
 * fall back: the name is the key's string form, Index is uint.MaxValue, Deleted is true and bounds
 * are empty. Re-keying and deleting go through the store and take effect only if the store reports
 * success.
 */
using System;
using System.ComponentModel;
using System.Linq;

using BriveVik.Common.EventHandlers;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Aggregation.Elements
{
    /// <summary>
    /// Element (Distrikt) einer Aggregationsstruktur. Name, Füllung, Sperre und Gewicht liest und
    /// schreibt es im Distriktdatenspeicher der Struktur; die Geometrie ist die des Distrikts.
    /// </summary>
    public class AggregationStructureElement : ILayerElement, IDisposable
    {
        private readonly AggregationStructure m_structure;
        /// <summary>
        /// Not readonly, because the Key setter changes it after the store accepts a new key.
        /// </summary>
        private object m_key;

        /// <summary>
        /// Creates an element with no structure, so only the fallback values described above apply.
        /// </summary>
        public AggregationStructureElement()
        {
        }

        public AggregationStructureElement(AggregationStructure structure, object key)
        {
            m_structure = structure;
            m_key = key;
        }

        /// <summary>
        /// Setters raise Invalidated through RaiseComponentPropertyChanged, passing the element's
        /// bounds.
        /// </summary>
        public event InvalidationHandler Invalidated;
        public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        /// <summary>
        /// Die Struktur, zu der der Distrikt gehört
        /// </summary>
        [Browsable(false)]
        public AggregationStructure Struktur
        {
            get { return m_structure; }
        }

        [Browsable(false)]
        [BriveVik.Common.PropertyGrid.LTProperty("Schlüssel", Order = 0)]
        public object Key
        {
            get { return m_key; }
            set
            {
                // Umschlüsseln über den Distriktdatenspeicher; das Element folgt seinem Distrikt nur,
                // wenn der Speicher die Änderung angenommen hat.
                if (m_structure == null || m_structure.DistrictPropertyStore == null || Equals(m_key, value))
                    return;
                if (m_structure.DistrictPropertyStore.ChangeDistrictKey(m_key, value))
                    m_key = value;
            }
        }

        [Browsable(false)]
        public uint Index
        {
            get
            {
                if (m_structure == null)
                    return uint.MaxValue;
                // A negative index from the mapper means the key is unknown. For example, -1
                // becomes uint.MaxValue.
                int n = m_structure.KeyToIndexMapper[m_key];
                return n < 0 ? uint.MaxValue : (uint)n;
            }
        }

        [Browsable(false)]
        public virtual ILogicalLayer Layer
        {
            // The base element reports no logical layer; subclasses may override this.
            get { return null; }
        }

        protected IDistrictData DistrictData
        {
            get
            {
                // Returns null when the structure, the store or the key is missing, and each
                // setter then returns without doing anything.
                if (m_structure == null || m_structure.DistrictPropertyStore == null || m_key == null)
                    return null;
                return m_structure.DistrictPropertyStore.GetDistrictData(m_key);
            }
        }

        #region Eigenschaften des Distrikts

        [BriveVik.Common.PropertyGrid.LTProperty("Name", Order = 1)]
        public virtual string Name
        {
            // Without a structure the name is simply the key's string form.
            get { return m_structure == null ? Convert.ToString(m_key) : m_structure.GetAggregateName(m_key); }
            set
            {
                var dd = DistrictData;
                if (dd == null || dd.Name == value)
                    return;
                // The old value is captured before writing so the change notification can carry
                // both values.
                string old = dd.Name;
                dd.Name = value;
                RaiseComponentPropertyChanged("Name", old, value);
            }
        }

        /// <summary>
        /// Füllung des Distrikts
        /// </summary>
        [BriveVik.Common.PropertyGrid.LTProperty("Füllung", Order = 10, Condition = "ShowFillProperty")]
        public virtual EditableBrush? PropFill
        {
            get
            {
                // The getter reads the structure's brush, not DistrictData.Fill, so what it shows
                // may differ from what the setter stored.
                Brush br = m_structure == null ? null : m_structure.GetAggregateBrush(m_key);
                return br == null ? null : new EditableBrush(br);
            }
            set
            {
                var dd = DistrictData;
                if (dd == null)
                    return;
                Brush old = dd.Fill;
                dd.Fill = value;
                // The new value passed on is read back from dd.Fill after the assignment, not
                // taken from value.
                RaiseComponentPropertyChanged("PropFill", old, dd.Fill);
            }
        }

        /// <summary>
        /// Geographische Länge des Standorts (WGS84); 0 für einen Distrikt ohne Standort.
        /// </summary>
        public double LocationLonProperty
        {
            // Without a structure or location, the empty point makes this 0.
            get { return LocationWgs84.X; }
        }

        /// <summary>
        /// Geographische Breite des Standorts (WGS84); 0 für einen Distrikt ohne Standort.
        /// </summary>
        public double LocationLatProperty
        {
            get { return LocationWgs84.Y; }
        }

        private PointF LocationWgs84
        {
            get
            {
                IGeoCoordinate c = m_structure == null ? null : m_structure.Loc_GetLocation(m_key);
                // Converts to the WGS84 latitude/longitude reference, where X is longitude and Y
                // is latitude.
                return c == null ? PointF.Empty : c.ToPoint(BriveVik.Projection.SpatialReference.LatLonWGS84);
            }
        }

        /// <summary>
        /// Sperrzustand des Distrikts
        /// </summary>
        public virtual DistrictLockStates PropSperrung
        {
            get
            {
                var dd = DistrictData;
                // A missing lock state is reported as a new allow-all instance, created again on
                // every read.
                return dd == null || dd.LockState == null ? DistrictLockStates.NewAllowAll() : dd.LockState;
            }
            set
            {
                var dd = DistrictData;
                if (dd == null)
                    return;
                DistrictLockStates old = dd.LockState;
                dd.LockState = value;
                RaiseComponentPropertyChanged("PropSperrung", old, value);
            }
        }

        /// <summary>
        /// Gewicht des Distrikts
        /// </summary>
        [BriveVik.Common.PropertyGrid.LTProperty("Gewicht", Order = 12)]
        public virtual float PropWeight
        {
            get
            {
                var dd = DistrictData;
                // Without district data the structure's default weight is returned, so the getter
                // never fails.
                return dd == null ? AggregationStructure.GetDefaultAggregateWeight() : dd.Weight;
            }
            set
            {
                var dd = DistrictData;
                if (dd == null)
                    return;
                float old = dd.Weight;
                dd.Weight = value;
                RaiseComponentPropertyChanged("PropWeight", old, value);
            }
        }

        /// <summary>
        /// Anzahl der Bausteine (Elemente der Basisebene), die dem Distrikt zugeordnet sind.
        /// </summary>
        [Browsable(false)]
        public int AnzahlBausteine
        {
            get
            {
                if (m_structure == null || m_key == null)
                    return 0;
                // Counts by enumerating the district's base area keys, so the cost grows with the
                // number of Bausteine.
                return AggregationStructure.GetBaseAreaKeysIn(m_structure, m_key).Count();
            }
        }

        /// <summary>
        /// Setzt Name, Füllung und Gewicht des Distrikts auf die Voreinstellungen zurück; Kategorien, die der
        /// Datenspeicher nicht ändern lässt, bleiben.
        /// </summary>
        public virtual void Reset()
        {
            // Resetting needs both the district data and the store; otherwise nothing changes.
            var dd = DistrictData;
            var store = m_structure == null ? null : m_structure.DistrictPropertyStore;
            if (dd == null || store == null)
                return;
            // Each category is reset only if the store allows changes to it, and the property
            // setters used here raise Invalidated for each change.
            if (store.CanModify(DistrictMetadataCategories.Name))
                Name = AggregationStructure.GetDefaultAggregateName(m_structure, m_key);
            if (store.CanModify(DistrictMetadataCategories.Fill))
                PropFill = new EditableBrush(AggregationStructure.GetDefaultAggregateFill(m_key));
            if (store.CanModify(DistrictMetadataCategories.Weight))
                PropWeight = AggregationStructure.GetDefaultAggregateWeight();
        }

        /// <summary>
        /// Bedingung der Eigenschaftsseite: 0 blendet die Eigenschaft Sperrung aus
        /// </summary>
        protected virtual int ShowSperrungProperty
        {
            get { return 1; }
        }

        /// <summary>
        /// Bedingung der Eigenschaftsseite: 0 blendet die Eigenschaft Füllung aus
        /// </summary>
        protected virtual int ShowFillProperty
        {
            get { return 1; }
        }

        /// <summary>
        /// Der Distrikt hat eine Fläche (Flächen-, nicht Linien- oder Punktdarstellung)
        /// </summary>
        protected virtual bool IsAreal
        {
            // An element without a structure counts as areal.
            get { return m_structure == null || m_structure.GeometryType == GeometricDimension.Areal; }
        }

        /// <summary>
        /// Löschen des Elements löscht den Distrikt im Distriktdatenspeicher
        /// </summary>
        protected virtual bool DeleteDeletesDistrict
        {
            get { return true; }
        }

        #endregion

        #region ILayerElement

        public virtual bool CanDelete
        {
            get
            {
                // Deletion needs all of these: deleting must remove the district, the structure
                // must allow reference changes, and the store must allow changes to keys.
                return DeleteDeletesDistrict && m_structure != null && m_structure.CanModifyReference
                    && m_structure.DistrictPropertyStore != null
                    && m_structure.DistrictPropertyStore.CanModify(DistrictMetadataCategories.Key);
            }
        }

        public bool Deleted
        {
            get
            {
                // The element counts as deleted when there is no structure or when the mapper no
                // longer knows its key.
                return m_structure == null || !m_structure.KeyToIndexMapper.ContainsKey(m_key);
            }
            set
            {
                // Setting false is ignored, so a deleted element cannot be restored this way.
                if (!value || !CanDelete)
                    return;
                // The removal is wrapped in BeginInit/EndInit, and finally guarantees EndInit runs
                // even if RemoveDistrict throws.
                m_structure.BeginInit();
                try
                {
                    // The OnElementDeleted hook runs only when the store reports that it removed
                    // the district.
                    if (m_structure.DistrictPropertyStore.RemoveDistrict(m_key))
                        OnElementDeleted();
                }
                finally
                {
                    m_structure.EndInit();
                }
            }
        }

        protected virtual void OnElementDeleted()
        {
        }

        public virtual bool PartiallyVisible
        {
            get { return true; }
        }

        public virtual PointF RepresentativePoint
        {
            get
            {
                RectangleF r = ParentPlacement;
                // Centre of the bounds: (X 10, Y 20, W 4, H 6) gives (12, 23). Empty bounds give
                // the empty point.
                return r.IsEmpty ? PointF.Empty : new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
            }
        }

        public RectangleF ParentPlacement
        {
            get { return InternalGetGeometryBounds(); }
        }

        protected virtual RectangleF InternalGetGeometryBounds()
        {
            // The district's area bounds; subclasses may replace them with other bounds.
            return m_structure == null ? RectangleF.Empty : m_structure.GetAreaBounds(m_key);
        }

        public virtual PolyPolygonF Shape
        {
            get { return m_structure == null ? null : m_structure.GetAreaShape(m_key).CloneTyped(); }
        }

        public RectangleF GetOutputBounds(OutputBoundsArgs args)
        {
            return InternalGetOutputBounds(args);
        }

        /// <summary>
        /// By default the output bounds equal the geometry bounds and ignore args.
        /// </summary>
        protected virtual RectangleF InternalGetOutputBounds(OutputBoundsArgs args)
        {
            return ParentPlacement;
        }

        #endregion

        protected void RaiseInvalidated(RectangleF rect)
        {
            var handler = Invalidated;
            if (handler != null)
                handler(this, new InvalidationEventArgs(rect));
        }

        /// <summary>
        /// The rectangle sent is ParentPlacement read after the change, so the new extent is
        /// invalidated.
        /// </summary>
        protected void RaiseComponentPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            // Die Änderung wird der Darstellung über Invalidated gemeldet.
            RaiseInvalidated(ParentPlacement);
        }

        public virtual void Dispose()
        {
            // Clearing both events detaches all subscribers.
            Invalidated = null;
            ComponentPropertyChanged = null;
        }

        public override string ToString()
        {
            // Without a structure this is the key's string form, as the Name getter gives.
            return Name;
        }
    }
}
