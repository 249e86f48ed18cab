/*
 * Groups the keys of a base layer into districts. The reference maps each base key to one or more
 * district keys, and the district data store holds each district's name, fill, lock and weight.
 * The base layer may itself be an AggregationStructure, so structures form a chain down to a root
 * layer. Key queries walk this chain one level at a time, and district shapes and bounds are built
 * from root elements and cached per key until a reference, store, base-layer or ready-state event
 * drops them. Events from the reference, the store and the base layer are turned into this
 * structure's own events, and between BeginInit and the outermost EndInit the AggregatesChanged
 * reports are collected and raised at the end, split by reason.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Indexing;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Collections;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Physical
{
    /// <summary>
    /// Aggregationsstruktur: fasst die Elemente einer Basisebene (<see cref="BaseLayer"/>, z. B.
    /// Postleitzahlgebiete oder eine tiefere Aggregationsstruktur) zu Distrikten zusammen. Welche
    /// Basiselemente zu welchem Distrikt gehören, steht in der Zuordnung (<see cref="Reference"/>);
    /// Name, Füllung, Sperre und Gewicht der Distrikte stehen im <see cref="DistrictPropertyStore"/>.
    /// Die unterste Ebene der Kette aus Basisebenen ist die <see cref="RootLayer"/>.
    /// </summary>
    public class AggregationStructure : IDynamicGeographicStructure, IAggregatesChangedProvider, IReadyState,
        IXmlSerializable, IDisposable, INotifyPropertyChanged, IKeyChangePossible, IComplexAggregationAction
    {
        #region Typen

        /// <summary>
        /// Art der Struktur
        /// </summary>
        public enum AggregationStructureTypes
        {
            // District levels (the new-hierarchy wizard's default, the district commands, "Aggregatstruktur").
            Normal = 0,
            /// <summary>
            /// Every name from here up to Locations is an alias of the value 0. Enum.TryParse in
            /// ReadXml accepts any of these names, but ToString in WriteXml writes one chosen name
            /// for a shared value. A file that used one alias may therefore be written back under
            /// another name with the same number.
            /// </summary>
            Aggregate = Normal,
            Aggregat = Normal,
            Aggregation = Normal,
            AreaAggregation = Normal,
            Districts = Normal,
            Basis = Normal,
            Algorithmic = Normal,
            /// <summary>
            /// From here the value is 2. Every following name that is set to Locations shares it,
            /// including Higher further down among the distinct numbers.
            /// </summary>
            Locations = 2,
            Location = Locations,
            Standorte = Locations,
            Standort = Locations,
            // Location levels (the new-hierarchy wizard's location mode, the location commands, the location data
            // store with its position, the lower assignments).
            StandorteAggregationSturktur = Locations,
            PointStructure = Locations,
            Distrikte = Locations,
            District = Locations,
            Distrikt = Locations,
            InputLayer = Locations,
            Untere = Locations,
            Concrete = Locations,
            /// <summary>
            /// From here most names carry their own number. No name in this enum uses 1, 3, 4 or 15
            /// to 17, so reading such a number back gives a value without a name.
            /// </summary>
            GeoLevels = 5,
            Grid = 6,
            Subdistrict = 7,
            Mehrbasislayer = 8,
            ReferenceBaseLayer = 9,
            /// <summary>
            /// ReferenceOnly is the value 9 of ReferenceBaseLayer, not a separate type.
            /// </summary>
            ReferenceOnly = ReferenceBaseLayer,
            Sachdatenstruktur = 10,
            NachLieferdaten = 11,
            Postleitzahlenstruktur = 12,
            Haltestellen = 13,
            NameAndAddress = 14,
            /// <summary>
            /// Although it stands among the distinct numbers, Higher is one more alias of Locations
            /// and so has the value 2.
            /// </summary>
            Higher = Locations,
            GeographicStructure = 18,
            StructureType1 = 19,
            UsedByPointCommandExplicitXYOnly = 20,
            YY = 21,
        }

        /// <summary>
        /// Steuert, welche Bereiche die Abfragen GetBaseAreaKeysIn/GetRootAreaKeysIn liefern
        /// </summary>
        [Flags]
        public enum CheckAreaInFlags
        {
            /// <summary>
            /// Each member is a single bit, so the members combine with |. In this class only
            /// AddMissingBaseAreasToDbNull is tested; the other bits travel unchanged through
            /// GetKeysDownTo into every level's GetBaseAreaKeysIn.
            /// </summary>
            Empty = 0x0001,
            Unplaced = 0x0002,
            Used = 0x0004,
            Preferred = 0x0008,
            CheckPrimary = 0x0010,
            CheckDual = 0x0020,
            CheckKeys = 0x0040,
            CheckBefore = 0x0080,
            FollowReference = 0x0100,
            FollowElementReference = 0x0200,
            Separated = 0x0400,
            ExactlyMatching = 0x0800,
            Sperrung = 0x1000,
            Bausteine = 0x2000,
            RespectFixedFlag = 0x4000,
            UseAttachTestParents = 0x8000,
            ShapeArea = 0x10000,
            AggregationValues = 0x20000,
            CACHEABLE_ONLY = 0x40000,
            WITHIN_ACTIVE_MASK = 0x80000,

            /// <summary>
            /// Basisbereiche ohne Zuordnung werden dem DBNull-Distrikt ("nicht zugeordnet") zugerechnet.
            /// </summary>
            AddMissingBaseAreasToDbNull = 0x100000,

            /// <summary>
            /// Default leaves out AddMissingBaseAreasToDbNull. As a result, GetRootAreasIn and the
            /// two-argument GetBaseAreaKeysIn return only those base keys that the reference
            /// assigns explicitly to DBNull.
            /// </summary>
            Default = FollowReference | CheckPrimary,
            /// <summary>
            /// All joins seven bits, including AddMissingBaseAreasToDbNull. Preferred and the bits
            /// from CheckKeys upward are not part of it.
            /// </summary>
            All = Empty | Unplaced | Used | FollowReference | CheckPrimary | CheckDual | AddMissingBaseAreasToDbNull,
        }

        #endregion

        #region Felder

        /// <summary>
        /// While this layer is set, its AfterAggregatesChanged and KeyChanged events are
        /// subscribed. They are moved whenever the BaseLayer setter swaps the layer.
        /// </summary>
        private IGeographicStructure m_baseLayer;
        /// <summary>
        /// BelongsTo may return several district keys for one base key, and the queries here count
        /// the base key as a member of each of them.
        /// </summary>
        private IReference m_reference;
        private IDistrictDataProvider m_propertyStore;
        /// <summary>
        /// A new structure starts as type 0 with areal geometry, writable, and with automatic
        /// reference synchronisation switched on.
        /// </summary>
        private AggregationStructureTypes m_structureType = AggregationStructureTypes.Normal;
        private GeometricDimension m_geometryType = GeometricDimension.Areal;
        private bool m_readOnly;
        private bool m_autoSynchronizeReference = true;
        /// <summary>
        /// The entries are keyed by the string form of an EntityNameArgs value. This is the same
        /// form GetEntityName, SetEntityName and the XML code build with Convert.ToString.
        /// </summary>
        private readonly Dictionary<string, string> m_entityNames = new Dictionary<string, string>();

        /// <summary>
        /// The mapper is rebuilt lazily by the KeyToIndexMapper getter whenever
        /// m_keyToIndexMapperValid is false. Event handlers only clear that flag instead of
        /// rebuilding at once, so a burst of changes causes at most one rebuild.
        /// </summary>
        private IndexToKeyMapper m_keyToIndexMapper;
        private bool m_keyToIndexMapperValid;
        private AggregatedElements m_elements;

        /// <summary>
        /// These three dictionaries use the default equality of the key object, unlike the sets
        /// that use KeyComparer. An int 5 and the string "5" are therefore separate entries here,
        /// and a lookup has to use the same key type that was used to store the entry.
        /// </summary>
        private readonly Dictionary<object, PolyPolygonF> m_shapeCache = new Dictionary<object, PolyPolygonF>();
        private readonly Dictionary<object, RectangleF> m_boundsCache = new Dictionary<object, RectangleF>();
        /// <summary>
        /// Holds positions only for districts whose store data does not implement
        /// IDistrictLocationData.
        /// </summary>
        private readonly Dictionary<object, IGeoCoordinate> m_locations = new Dictionary<object, IGeoCoordinate>();
        // The properties BeforeDeleteDistrict's handlers marked, by district; AfterDeleteDistrict of the same district gets them.
        private readonly Dictionary<object, PropertyBag> m_deletingDistrictProperties = new Dictionary<object, PropertyBag>(KeyComparer.Instance);

        /// <summary>
        /// While the depth is above zero, RaiseAggregatesChanged only collects reasons, keys and
        /// the map-change flag in the fields that follow, and the outermost EndInit reports them.
        /// </summary>
        private int m_nBatch;
        private bool m_batchChanged;
        private readonly HashSet<object> m_batchChangedAggregates = new HashSet<object>();
        private AggregatesChangedEventArgs.Reasons m_batchReasons;
        private bool m_batchPhysicalMapChange;
        /// <summary>
        /// Both counters are raised by their Suspend method and lowered by their Resume method, and
        /// neither goes below zero.
        /// </summary>
        private int m_nSuspendCheckLocks;
        private int m_nSuspendAutoReferenceSynchronisation;
        /// <summary>
        /// Collects deleted district keys whose reference synchronisation was put off while
        /// synchronisation was suspended. A forced resume processes them.
        /// </summary>
        private readonly HashSet<object> m_pendingAutoReferenceSynchronisation = new HashSet<object>(KeyComparer.Instance);
        /// <summary>
        /// Starts false, so the first CheckReadyStateChanged that finds the structure ready raises
        /// ReadyStateChanged once.
        /// </summary>
        private bool m_lastReady;
        private bool m_disposed;

        #endregion

        #region Konstruktor

        /// <summary>
        /// Both the key mapper and the flag start unset, so the first read of KeyToIndexMapper
        /// builds the real mapping. The element collection receives this structure as its owner.
        /// </summary>
        public AggregationStructure()
        {
            m_keyToIndexMapper = new IndexToKeyMapper();
            m_elements = new AggregatedElements(this);
        }

        #endregion

        #region Ereignisse

        /// <summary>
        /// The two AggregatesChanged events are always raised in pairs, first Before and then
        /// After, with the same argument object. Dispose clears only PropertyChanged,
        /// ReadyStateChanged and these two events.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler ReadyStateChanged;
        public event EventHandler PhysicalMapChanged;
        public event AggregatesChangedEventHandler BeforeAggregatesChanged;
        public event AggregatesChangedEventHandler AfterAggregatesChanged;
        public event KeyChangingEventHandler KeyChanging;
        public event KeyChangedEventHandler KeyChanged;
        public event AggregateCreatedEventHandler BeforeAggregateCreated;
        public event AggregateCreatedEventHandler AfterAggregateCreated;
        public event BeforeDeleteDistrictEventHandler BeforeDeleteDistrict;
        public event AfterDeleteDistrictEventHandler AfterDeleteDistrict;
        public event AutoUpdateEventHandler BeforeAutoUpdateData;
        public event AutoUpdateEventHandler AfterAutoUpdateData;
        public event ComplexAggregationActionHandler BeginComplexAction;
        public event ComplexAggregationActionHandler EndComplexAction;

        /// <summary>
        /// Löst PropertyChanged mit altem und neuem Wert aus.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName, object oldValue, object newValue)
        {
            // The delegate is copied to a local first, so a handler that is removed between the
            // null check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new LTPropertyChangedArgs(propertyName, oldValue, newValue));
        }

        /// <summary>
        /// Unlike AggregatesChanged, this event is never held back during a batch.
        /// </summary>
        protected void RaisePhysicalMapChanged()
        {
            var handler = PhysicalMapChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Eindeutiger Name der Struktur (wird in der Komponente überschrieben)
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Anzeigename der Struktur (wird in der Komponente überschrieben)
        /// </summary>
        public virtual string Caption
        {
            // The getter always returns the plural entity name, and the setter ignores the value
            // it is given. Assigning a caption therefore changes nothing unless a subclass
            // overrides the property.
            get { return GetEntityName(EntityNameArgs.Plural); }
            set { }
        }

        public AggregationStructureTypes StructureType
        {
            get { return m_structureType; }
            set
            {
                // Leaving early when the value is the same keeps PropertyChanged from firing when
                // nothing changed. The GeometryType, ReadOnly and AutoSynchronizeReference setters
                // follow the same rule.
                if (m_structureType == value)
                    return;
                var old = m_structureType;
                m_structureType = value;
                RaisePropertyChanged("StructureType", old, value);
            }
        }

        /// <summary>
        /// Geometrieart der Distrikte (Fläche, Linie oder Punkt), geerbt von der Wurzelebene
        /// </summary>
        public GeometricDimension GeometryType
        {
            get { return m_geometryType; }
            set
            {
                if (m_geometryType == value)
                    return;
                var old = m_geometryType;
                m_geometryType = value;
                RaisePropertyChanged("GeometryType", old, value);
            }
        }

        public bool ReadOnly
        {
            get { return m_readOnly; }
            set
            {
                if (m_readOnly == value)
                    return;
                m_readOnly = value;
                // The early return guarantees that the flag really flipped, so !value is the
                // correct old value to report.
                RaisePropertyChanged("ReadOnly", !value, value);
            }
        }

        /// <summary>
        /// Die Ebene, deren Elemente zu Distrikten zusammengefasst werden
        /// </summary>
        public IGeographicStructure BaseLayer
        {
            get { return m_baseLayer; }
            set
            {
                // The handlers are moved from the old layer to the new one before the caches are
                // cleared, so later events of the old layer no longer reach this structure. The
                // AggregatesChanged event with null keys says that every district may have
                // changed. Both base and root reasons are set, because the root is found by
                // walking down through the base layer.
                if (ReferenceEquals(m_baseLayer, value))
                    return;
                var old = m_baseLayer;
                var oldProvider = old as IAggregatesChangedProvider;
                if (oldProvider != null)
                    oldProvider.AfterAggregatesChanged -= BaseLayer_AfterAggregatesChanged;
                if (old is IKeyChangePossible oldKeys)
                    oldKeys.KeyChanged -= BaseLayer_KeyChanged;
                m_baseLayer = value;
                var newProvider = value as IAggregatesChangedProvider;
                if (newProvider != null)
                    newProvider.AfterAggregatesChanged += BaseLayer_AfterAggregatesChanged;
                if (value is IKeyChangePossible newKeys)
                    newKeys.KeyChanged += BaseLayer_KeyChanged;
                InvalidateCaches();
                RaisePropertyChanged("BaseLayer", old, value);
                RaiseAggregatesChanged(null, AggregatesChangedEventArgs.Reasons.BaseLayerChanged | AggregatesChangedEventArgs.Reasons.RootLayerChanged);
                CheckReadyStateChanged();
            }
        }

        /// <summary>
        /// Unterste Ebene der Hierarchie (die erste Basisebene, die keine Aggregationsstruktur ist)
        /// </summary>
        public IGeographicStructure RootLayer
        {
            get
            {
                // Walks down through nested AggregationStructures. A structure without a base
                // layer counts as the root, and the 1000-step guard ends a cycle by returning the
                // level reached at that point. Example: C on B on A on layer P gives P; if A has
                // no base layer, it gives A. With no base layer at all, the result is null.
                IGeographicStructure gs = m_baseLayer;
                int guard = 0;
                while (gs is AggregationStructure ast && guard++ < 1000)
                {
                    if (ast.BaseLayer == null)
                        return ast;
                    gs = ast.BaseLayer;
                }
                return gs;
            }
        }

        /// <summary>
        /// Zuordnung Basisschlüssel -> Distriktschlüssel
        /// </summary>
        public IReference Reference
        {
            get { return m_reference; }
            set
            {
                // This setter follows the same order as the BaseLayer setter. It moves the
                // handlers, drops all cached keys and shapes, then reports every district as
                // changed and checks the ready state again.
                if (ReferenceEquals(m_reference, value))
                    return;
                var old = m_reference;
                DetachReference(old);
                m_reference = value;
                AttachReference(value);
                InvalidateCaches();
                RaisePropertyChanged("Reference", old, value);
                RaiseAggregatesChanged(null, AggregatesChangedEventArgs.Reasons.ReferenceReplaced);
                CheckReadyStateChanged();
            }
        }

        /// <summary>
        /// Zuordnung in umgekehrter Richtung (Distrikt -> enthaltene Basisschlüssel)
        /// </summary>
        public IDualReference DualReference
        {
            // Available only when the reference object also implements IDualReference. In that
            // case the district-to-base queries use its ContainedSegments and do not scan every
            // base key.
            get { return m_reference as IDualReference; }
        }

        public bool CanModifyReference
        {
            get
            {
                // The answer is false for a read-only structure or for a reference that cannot be
                // written, even if the reference itself would allow changes.
                var w = m_reference as IWritableReference;
                return !ReadOnly && w != null && w.CanModifyReference;
            }
        }

        /// <summary>
        /// Speicher der Distriktdaten (Name, Füllung, Sperre, Gewicht)
        /// </summary>
        public IDistrictDataProvider DistrictPropertyStore
        {
            get { return m_propertyStore; }
            set
            {
                // The store is swapped in the same order as the reference: its event handlers
                // move, the caches are dropped, and a full AggregatesChanged and a ready check
                // follow.
                if (ReferenceEquals(m_propertyStore, value))
                    return;
                var old = m_propertyStore;
                DetachPropertyStore(old);
                m_propertyStore = value;
                AttachPropertyStore(value);
                InvalidateCaches();
                RaisePropertyChanged("DistrictPropertyStore", old, value);
                RaiseAggregatesChanged(null, AggregatesChangedEventArgs.Reasons.PropertyStoreReplaced);
                CheckReadyStateChanged();
            }
        }

        /// <summary>
        /// Die Referenz wird nach Änderungen der Distriktdaten automatisch nachgeführt
        /// </summary>
        public bool AutoSynchronizeReference
        {
            get { return m_autoSynchronizeReference; }
            set
            {
                if (m_autoSynchronizeReference == value)
                    return;
                m_autoSynchronizeReference = value;
                RaisePropertyChanged("AutoSynchronizeReference", !value, value);
            }
        }

        /// <summary>
        /// <see langword="true"/> während die Referenz automatisch nachgeführt wird
        /// </summary>
        public bool UpdatingReferenceInfos { get; private set; }

        /// <summary>
        /// Sperren der Distrikte werden geprüft (ausgesetzt mit SuspendCheckLocks)
        /// </summary>
        public bool CheckLocks
        {
            // Every SuspendCheckLocks needs a matching ResumeCheckLocks. While the count is above
            // zero, the lock tests in the key-change and delete handlers are skipped.
            get { return m_nSuspendCheckLocks <= 0; }
        }

        public bool InBatchMode
        {
            get { return m_nBatch > 0; }
        }

        /// <summary>
        /// Kategorie der letzten Änderung an Distriktdaten
        /// </summary>
        public DistrictMetadataCategories LastMetadataChangeCategory { get; private set; }

        public bool Ready
        {
            get
            {
                // Requires a base layer and a reference, and the reference must be ready. If a
                // store is set it must be ready too, and a base AggregationStructure must be ready
                // in turn, so readiness is checked down the whole chain. A missing store does not
                // by itself make the structure unready.
                if (m_disposed || m_baseLayer == null || m_reference == null)
                    return false;
                if (!m_reference.Ready)
                    return false;
                if (m_propertyStore != null && !m_propertyStore.Ready)
                    return false;
                var bs = m_baseLayer as AggregationStructure;
                return bs == null || bs.Ready;
            }
        }

        public ILayerElements Elements
        {
            get { return m_elements; }
        }

        /// <summary>
        /// Ohne gesetzten Layer zeigt die Struktur sich selbst in einer eigenen, dateilosen Karte
        /// (<see cref="AggregationStructurePhysicalMap"/>).
        /// </summary>
        public virtual IPhysicalLayer PhysicalLayer
        {
            get
            {
                // The new map is not assigned here. The getter returns m_physicalLayer as it
                // stands, so a layer is returned only if something set it while that map was being
                // constructed, for example through SetDefaultPhysicalLayer. After Dispose no map
                // is created and the result may be null.
                if (m_physicalLayer == null && !m_disposed)
                    new AggregationStructurePhysicalMap(this);
                return m_physicalLayer;
            }
            set { m_physicalLayer = value; }
        }
        private IPhysicalLayer m_physicalLayer;

        internal void SetDefaultPhysicalLayer(IPhysicalLayer layer)
        {
            // Fills the slot only while it is empty, so a layer assigned earlier through the
            // setter is never replaced.
            if (m_physicalLayer == null)
                m_physicalLayer = layer;
        }

        public IPhysicalMap PhysicalMap
        {
            get { return PhysicalLayer == null ? null : PhysicalLayer.PhysicalMap; }
        }

        public Type KeyType
        {
            get
            {
                // Takes the type of the first key in CurrentDistrictKeys that is neither null nor
                // DBNull, with store keys coming first. Mixed key types are not detected, and with
                // no keys at all the result is string. Each call rebuilds the full key list.
                foreach (object key in CurrentDistrictKeys)
                {
                    if (key != null && !(key is DBNull))
                        return key.GetType();
                }
                return typeof(string);
            }
        }

        public SpatialReference ProjectionSettings
        {
            get { return m_baseLayer == null ? null : m_baseLayer.ProjectionSettings; }
        }

        public RectangleF ParentPlacement
        {
            get
            {
                var root = RootLayer;
                return root == null ? RectangleF.Empty : root.ParentPlacement;
            }
        }

        /// <summary>
        /// Zuordnung Distriktschlüssel &lt;-&gt; laufende Nummer der Distrikte
        /// </summary>
        public IndexToKeyMapper KeyToIndexMapper
        {
            get
            {
                if (!m_keyToIndexMapperValid)
                    RefreshKeyToIndexMapper();
                return m_keyToIndexMapper;
            }
        }

        /// <summary>
        /// Alle Distriktschlüssel: die im Distriktdatenspeicher und die, auf die die Referenz verweist
        /// </summary>
        public IEnumerable CurrentDistrictKeys
        {
            get
            {
                // Store keys come first, in store order, followed by the keys the reference
                // assigns to base keys, in base-index order. KeyComparer removes duplicates, so 5
                // and "5" appear once, as whichever came first. Null targets from the reference
                // are dropped, but DBNull targets are kept. Every call runs BelongsTo for each
                // base key.
                var seen = new HashSet<object>(KeyComparer.Instance);
                var result = new List<object>();
                if (m_propertyStore != null)
                {
                    foreach (object key in m_propertyStore.StoredKeys)
                    {
                        if (seen.Add(key))
                            result.Add(key);
                    }
                }
                if (m_reference != null && m_baseLayer != null)
                {
                    foreach (object baseKey in GetBaseKeys())
                    {
                        foreach (object key in m_reference.BelongsTo(baseKey))
                        {
                            if (key != null && seen.Add(key))
                                result.Add(key);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Nächster noch freier (numerischer) Distriktschlüssel
        /// </summary>
        public virtual object NextFreeKey
        {
            get
            {
                // Takes the largest key that parses as a long and adds one. Because max starts at
                // 0, negative keys never lower the result below 1. Example: keys 3, "7" and 12
                // give 13, returned as an int when KeyType is int. The casts to int and short are
                // unchecked, so values past their range wrap around.
                long max = 0;
                bool numeric = true;
                foreach (object key in CurrentDistrictKeys)
                {
                    if (key == null || key is DBNull)
                        continue;
                    long n;
                    if (long.TryParse(Convert.ToString(key, System.Globalization.CultureInfo.InvariantCulture), out n))
                        max = Math.Max(max, n);
                    else
                        numeric = false;
                }
                long next = max + 1;
                Type kt = KeyType;
                if (kt == typeof(int))
                    return (int)next;
                if (kt == typeof(long))
                    return next;
                if (kt == typeof(short))
                    return (short)next;
                if (kt == typeof(double))
                    return (double)next;
                // The loop runs only when some key is not numeric. Example: with keys "A" and "4",
                // next is 5, and the loop skips every number whose text already exists as a key.
                // When all keys parse, max+1 cannot be taken already, so its text is returned
                // directly.
                if (!numeric)
                {
                    // Textschlüssel: erste freie Zahl, die noch nicht als Text vorkommt
                    var keys = new HashSet<object>(CurrentDistrictKeys.Cast<object>(), KeyComparer.Instance);
                    while (keys.Contains(next.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                        next++;
                }
                return next.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Namen

        /// <summary>
        /// Looks up the requested form first. For any request other than plural it then tries the
        /// singular, then the plural, and finally the built-in German defaults; empty strings count
        /// as missing. Example: if only a plural name is set, a singular request returns that
        /// plural name.
        /// </summary>
        public string GetEntityName(EntityNameArgs args = EntityNameArgs.Singular)
        {
            string name;
            if (m_entityNames.TryGetValue(Convert.ToString(args), out name) && !string.IsNullOrEmpty(name))
                return name;
            if (!Equals(args, EntityNameArgs.Plural) && m_entityNames.TryGetValue(Convert.ToString(EntityNameArgs.Singular), out name) && !string.IsNullOrEmpty(name))
                return name;
            if (m_entityNames.TryGetValue(Convert.ToString(EntityNameArgs.Plural), out name) && !string.IsNullOrEmpty(name))
                return name;
            return Equals(args, EntityNameArgs.Plural) ? "Distrikte" : "Distrikt";
        }

        public void SetEntityName(EntityNameArgs args, string name)
        {
            // A null or empty name is stored as given, and GetEntityName then moves on to the next
            // entry. Setting null on a form that was never set returns early without an event,
            // because TryGetValue leaves old as null.
            string key = Convert.ToString(args);
            string old;
            m_entityNames.TryGetValue(key, out old);
            if (old == name)
                return;
            m_entityNames[key] = name;
            RaisePropertyChanged("EntityName", old, name);
        }

        /// <summary>
        /// Name eines Distrikts aus dem Distriktdatenspeicher oder der Vorgabename
        /// </summary>
        public string GetAggregateName(object key)
        {
            // An empty stored name counts as missing, so the default name is shown in its place.
            IDistrictData dd = GetDistrictData(key);
            if (dd != null && !string.IsNullOrEmpty(dd.Name))
                return dd.Name;
            return GetDefaultAggregateName(this, key);
        }

        public static string GetDefaultAggregateName(AggregationStructure ast, object key)
        {
            // Null and DBNull both name the unassigned district. Without a structure only the key
            // text is used. Example: with no entity names set and key 12, the result is "Distrikt
            // 12".
            if (key == null || key is DBNull)
                return "(nicht zugeordnet)";
            if (ast == null)
                return Convert.ToString(key);
            return string.Format("{0} {1}", ast.GetEntityName(EntityNameArgs.Singular), key);
        }

        public static string GetErrorAggregateName(AggregationStructure ast, object key)
        {
            // The structure argument is not read. Key 12 gives "? 12".
            return string.Format("? {0}", key);
        }

        #endregion

        #region Distriktdaten

        protected IDistrictData GetDistrictData(object key)
        {
            // Returns null for a null key or when no store is set. A DBNull key is passed on to
            // the store.
            if (m_propertyStore == null || key == null)
                return null;
            return m_propertyStore.GetDistrictData(key);
        }

        public Brush GetAggregateBrush(object key)
        {
            // The unassigned district gets no brush at all. Other districts use the stored fill or
            // the default fill built from their key.
            if (key == null || key is DBNull)
                return null;
            IDistrictData dd = GetDistrictData(key);
            if (dd != null && dd.Fill != null)
                return dd.Fill;
            return GetDefaultAggregateFill(key);
        }

        /// <summary>
        /// This palette is indexed by the key hash in GetDefaultAggregateFill, and its length is
        /// the modulus used there.
        /// </summary>
        private static readonly Color[] s_defaultColors = new Color[]
        {
            Color.FromArgb(255, 179, 186), Color.FromArgb(255, 223, 186), Color.FromArgb(255, 255, 186),
            Color.FromArgb(186, 255, 201), Color.FromArgb(186, 225, 255), Color.FromArgb(218, 186, 255),
            Color.FromArgb(255, 204, 229), Color.FromArgb(204, 255, 229), Color.FromArgb(229, 204, 255),
            Color.FromArgb(255, 229, 204), Color.FromArgb(204, 229, 255), Color.FromArgb(229, 255, 204),
        };

        /// <summary>
        /// Vorgabefüllung eines Distrikts; derselbe Startwert liefert dieselbe Farbe.
        /// </summary>
        public static Brush GetDefaultAggregateFill(object seed)
        {
            // The masked hash picks the palette entry, and bits 8 to 12 pick a brightness shift
            // from -16 to +15. Each channel is then clamped to 0..255. Example: key "1" hashes to
            // 576; 576 % 12 = 0 picks the first entry, and (576 >> 8) & 0x1f = 2 gives a shift of
            // -14. A null seed gives entry 0 with a shift of -16.
            int h = seed == null ? 0 : StableHash(seed);
            Color baseColor = s_defaultColors[(h & 0x7fffffff) % s_defaultColors.Length];
            // Helligkeit leicht variieren, damit benachbarte Schlüssel unterscheidbar bleiben
            int shift = ((h >> 8) & 0x1f) - 16;
            return new SolidBrush(Color.FromArgb(Clamp(baseColor.R + shift), Clamp(baseColor.G + shift), Clamp(baseColor.B + shift)));
        }

        /// <summary>
        /// Füllung für Distrikte mit fehlerhaften Daten (rötliche Schraffurfarbe)
        /// </summary>
        public static Brush GetErrorAggregateFill(object seed)
        {
            int h = seed == null ? 0 : StableHash(seed);
            // Red is fixed at 255. Green is 60 plus the low six bits of the hash, and blue is 60
            // plus the next six bits, so both lie in 60..123. Example: key "1" with hash 576 gives
            // green 60 and blue 69.
            return new SolidBrush(Color.FromArgb(255, 60 + (h & 0x3f), 60 + ((h >> 6) & 0x3f)));
        }

        public static float GetDefaultAggregateWeight()
        {
            return 1.0f;
        }

        private static int Clamp(int v)
        {
            return v < 0 ? 0 : (v > 255 ? 255 : v);
        }

        private static int StableHash(object o)
        {
            // The polynomial runs over the invariant text of the key, so int 1 and "1" get the
            // same hash and colour, matching KeyComparer. Unlike string.GetHashCode, whose value
            // is not guaranteed to stay the same between processes, this result stays stable
            // across sessions. The multiplication wraps around inside the unchecked block.
            string s = Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
            unchecked
            {
                int h = 17;
                foreach (char c in s)
                    h = h * 31 + c;
                return h;
            }
        }

        public bool IsAggregateEmpty(object key)
        {
            // With a dual reference this is a single ContainedSegments lookup. Without one, it
            // scans the base keys until it finds a base key assigned to the district.
            var dual = DualReference;
            if (dual != null)
                return !dual.ContainedSegments(key).Cast<object>().Any();
            return !GetBaseKeysOf(this, key).Any();
        }

        /// <summary>
        /// Schlüssel, auf die keine Zuordnung verweist (Distrikte ohne Basisbereiche)
        /// </summary>
        public IEnumerable GetUnreferencedKeys()
        {
            // Only store keys can be results. A key that the reference points to but the store
            // does not contain is never listed, and each call runs BelongsTo for every base key.
            var referenced = new HashSet<object>(KeyComparer.Instance);
            if (m_reference != null && m_baseLayer != null)
            {
                foreach (object baseKey in GetBaseKeys())
                    foreach (object key in m_reference.BelongsTo(baseKey))
                        referenced.Add(key);
            }
            var result = new List<object>();
            if (m_propertyStore != null)
            {
                foreach (object key in m_propertyStore.StoredKeys)
                {
                    if (!referenced.Contains(key))
                        result.Add(key);
                }
            }
            return result;
        }

        public void ResetFills()
        {
            ResetMetadata(DistrictMetadataCategories.Fill);
        }

        public void ResetNames()
        {
            ResetMetadata(DistrictMetadataCategories.Name);
        }

        public void ResetWeights()
        {
            ResetMetadata(DistrictMetadataCategories.Weight);
        }

        private void ResetMetadata(DistrictMetadataCategories cat)
        {
            // Returns silently when the store refuses the category. The keys are copied to an
            // array so the loop does not enumerate the store's own collection while data changes.
            // BeginInit and EndInit wrap the loop, so any AggregatesChanged the changes cause is
            // reported once at the end, and the finally block restores the batch depth even if an
            // exception is thrown.
            if (m_propertyStore == null || !m_propertyStore.CanModify(cat))
                return;
            BeginInit();
            try
            {
                foreach (object key in m_propertyStore.StoredKeys.Cast<object>().ToArray())
                {
                    IDistrictData dd = m_propertyStore.GetDistrictData(key);
                    if (dd == null)
                        continue;
                    if (cat == DistrictMetadataCategories.Fill)
                        dd.Fill = GetDefaultAggregateFill(key);
                    else if (cat == DistrictMetadataCategories.Name)
                        dd.Name = GetDefaultAggregateName(this, key);
                    else if (cat == DistrictMetadataCategories.Weight)
                        dd.Weight = GetDefaultAggregateWeight();
                }
            }
            finally
            {
                EndInit();
            }
        }

        /// <summary>
        /// Position eines Standort-Distrikts
        /// </summary>
        public IGeoCoordinate Loc_GetLocation(object key)
        {
            if (key == null)
                return null;
            // Store data that implements IDistrictLocationData takes precedence, and its position
            // is read as WGS84 latitude/longitude. If that data has no position the result is
            // null, even when m_locations holds an entry for the key.
            var dd = GetDistrictData(key) as IDistrictLocationData;
            if (dd != null)
            {
                return dd.Position.HasValue ? new GeoCoordinate(dd.Position.Value, SpatialReference.LatLonWGS84) : null;
            }
            IGeoCoordinate c;
            return m_locations.TryGetValue(key, out c) ? c : null;
        }

        public void Loc_SetLocation(object key, IGeoCoordinate location)
        {
            if (key == null)
                return;
            // For store-backed data the location is converted to a WGS84 point. Otherwise the
            // coordinate object itself is kept in m_locations, and null removes it. The change is
            // reported as metadata only, so it does not count as a physical map change.
            var dd = GetDistrictData(key) as IDistrictLocationData;
            if (dd != null)
            {
                dd.Position = location == null ? (PointF?)null : location.ToPoint(SpatialReference.LatLonWGS84);
            }
            else if (location == null)
            {
                m_locations.Remove(key);
            }
            else
            {
                m_locations[key] = location;
            }
            LastMetadataChangeCategory = DistrictMetadataCategories.LocationPosition;
            RaiseAggregatesChanged(new[] { key }, AggregatesChangedEventArgs.Reasons.MetaDataChanged);
        }

        /// <summary>
        /// Vorgabeposition eines neuen Standorts: Mitte der Wurzelebene
        /// </summary>
        public IGeoCoordinate GetDefaultLocationPosition()
        {
            // Uses the centre of the root's placement in the base layer's projection. Example: X
            // 10, Y 20, width 100, height 50 give (60, 45). An empty placement gives PointF.Empty,
            // not null.
            RectangleF r = ParentPlacement;
            PointF center = r.IsEmpty ? PointF.Empty : new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
            return new GeoCoordinate(center, ProjectionSettings);
        }

        #endregion

        #region Elemente

        protected internal virtual ILayerElement CreateElement(object key)
        {
            return new AggregationStructureElement(this, key);
        }

        protected void RefreshKeyToIndexMapper()
        {
            // While the structure is not ready, the mapper stays empty. Otherwise the order is
            // DBNull, then the current keys in CurrentDistrictKeys order, with any DBNull among
            // them dropped so it appears only once. Example: store keys 7 and 3 map to DBNull 0, 7
            // 1 and 3 2.
            var mapper = new IndexToKeyMapper(KeyComparer.Instance);
            // The district "nicht zugeordnet" (DBNull) always stands first, at index 0, also when
            // every base area is assigned: the algorithms and the wizards count on it.
            if (Ready)
                mapper.AddKeys(new object[] { DBNull.Value }.Concat(CurrentDistrictKeys.Cast<object>().Where(k => !(k is DBNull))));
            m_keyToIndexMapper = mapper;
            m_keyToIndexMapperValid = true;
        }

        private IEnumerable<object> GetBaseKeys()
        {
            // The keys are produced lazily, by index from 0 to Count-1 of the base layer's
            // elements. Count is read once when enumeration starts.
            if (m_baseLayer == null)
                yield break;
            var elements = m_baseLayer.Elements;
            if (elements == null)
                yield break;
            uint count = elements.Count;
            for (uint n = 0; n < count; n++)
                yield return elements.IndexToKey(n);
        }

        private void InvalidateCaches()
        {
            // Marks the key mapper stale and throws away all shapes and bounds. Locations and the
            // pending delete bags are left alone.
            m_keyToIndexMapperValid = false;
            ClearShapeCache();
        }

        private void ClearShapeCache()
        {
            // Disposes every cached shape. A shape returned by GetAreaShape belongs to this cache
            // and becomes unusable after a cache clear or after ForgetShapes for its key.
            foreach (var pp in m_shapeCache.Values)
            {
                if (pp != null)
                    pp.Dispose();
            }
            m_shapeCache.Clear();
            m_boundsCache.Clear();
        }

        #endregion

        #region Hierarchie

        /// <summary>
        /// Die Basisebenen dieser Struktur ab der Grundebene (ohne diese selbst)
        /// </summary>
        public IEnumerable<IGeographicStructure> GetBaseLayersRecursive()
        {
            return StructuralTree.GetBaseLayersRecursive(this);
        }

        /// <summary>
        /// Die Basisebenen ab der Grundebene, zuletzt diese Struktur
        /// </summary>
        public IEnumerable<IGeographicStructure> GetThisAndBaseLayersRecursive()
        {
            return StructuralTree.GetThisAndBaseLayersRecursive(this);
        }

        /// <summary>
        /// Strukturen, deren Basisebene direkt diese Struktur ist
        /// </summary>
        public IEnumerable<AggregationStructure> GetDirectDependentLayers(IEnumerable<AggregationStructure> alleStrukturen)
        {
            // Compares BaseLayer by reference identity and skips this structure itself. A
            // structure listed twice in the input is yielded twice.
            if (alleStrukturen == null)
                yield break;
            foreach (var ast in alleStrukturen)
            {
                if (ast != null && !ReferenceEquals(ast, this) && ReferenceEquals(ast.BaseLayer, this))
                    yield return ast;
            }
        }

        public IEnumerable<AggregationStructure> GetDependentLayersRecursive(IEnumerable<AggregationStructure> alleStrukturen)
        {
            // Walks breadth-first: direct dependents first, then their dependents. The visited set
            // yields each structure once, and the list is built once so the input sequence is
            // enumerated only once. Example: with the list [B, C, D], where B and D are based on A
            // and C on B, calling this on A yields B, D, C.
            var all = alleStrukturen == null ? new List<AggregationStructure>() : alleStrukturen.ToList();
            var visited = new HashSet<AggregationStructure>();
            var queue = new Queue<AggregationStructure>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                foreach (var dep in current.GetDirectDependentLayers(all))
                {
                    if (visited.Add(dep))
                    {
                        yield return dep;
                        queue.Enqueue(dep);
                    }
                }
            }
        }

        public IEnumerable<AggregationStructure> GetThisAndDependentLayersRecursive(IEnumerable<AggregationStructure> alleStrukturen)
        {
            yield return this;
            foreach (var ast in GetDependentLayersRecursive(alleStrukturen))
                yield return ast;
        }

        /// <summary>
        /// Tiefe in der Hierarchie: 1 für eine Struktur direkt auf der Wurzelebene
        /// </summary>
        public int GetLevel()
        {
            return GetBaseLayersRecursive().Count();
        }

        /// <summary>
        /// Geometrieart, die eine Struktur auf der angegebenen Ebene erbt
        /// </summary>
        public static GeometricDimension GetInheritedGeometryType(IGeographicStructure gs)
        {
            // Nested structures return their stored GeometryType. Point and dead-border layers map
            // to point and linear geometry, and every other layer counts as areal.
            var ast = gs as AggregationStructure;
            if (ast != null)
                return ast.GeometryType;
            if (gs is ILogicalPointLayer || gs is PointStructures.PointStructureBase || gs is VirtualAdapterStructures.LatLon.LatLonAdapterStructure)
                return GeometricDimension.Point;
            if (gs is ILogicalDeadBorderLayer)
                return GeometricDimension.Linear;
            return GeometricDimension.Areal;
        }

        #endregion

        #region Schlüsselabfragen über die Hierarchie

        /// <summary>
        /// Basisschlüssel (Schlüssel der Basisebene), die dem Distrikt <paramref name="key"/> zugeordnet sind
        /// </summary>
        public static IEnumerable<object> GetBaseAreaKeysIn(AggregationStructure ast, object key)
        {
            return GetBaseAreaKeysIn(ast, key, CheckAreaInFlags.Default);
        }

        public static IEnumerable<object> GetBaseAreaKeysIn(AggregationStructure ast, object key, CheckAreaInFlags flags)
        {
            if (ast == null)
                return Enumerable.Empty<object>();
            // AddMissingBaseAreasToDbNull matters only when the unassigned district (null or
            // DBNull) is requested. Base keys whose BelongsTo yields no real key are then added.
            // Example: base a→5, b→DBNull, c→nothing; asking for DBNull with the flag returns b
            // from the normal lookup and then c.
            var result = GetBaseKeysOf(ast, key).ToList();
            if ((flags & CheckAreaInFlags.AddMissingBaseAreasToDbNull) != 0 && (key == null || key is DBNull) && ast.Reference != null)
            {
                var seen = new HashSet<object>(result, KeyComparer.Instance);
                foreach (object baseKey in ast.GetBaseKeys())
                {
                    if (!ast.Reference.BelongsTo(baseKey).Cast<object>().Any(k => k != null && !(k is DBNull)) && seen.Add(baseKey))
                        result.Add(baseKey);
                }
            }
            return result;
        }

        /// <summary>
        /// Schlüssel der Ebene <paramref name="target"/> (unterhalb von <paramref name="ast"/>), die in den
        /// Distrikten <paramref name="keys"/> liegen
        /// </summary>
        public static IEnumerable<object> GetBaseAreaKeysIn(AggregationStructure ast, IEnumerable keys, IGeographicStructure target, CheckAreaInFlags flags)
        {
            // Merges the downward expansion of every requested key and keeps the first occurrence
            // of each under KeyComparer. A null key list gives an empty list.
            var result = new List<object>();
            if (ast == null || keys == null)
                return result;
            var seen = new HashSet<object>(KeyComparer.Instance);
            foreach (object key in keys)
            {
                foreach (object k in GetKeysDownTo(ast, key, target, flags))
                {
                    if (seen.Add(k))
                        result.Add(k);
                }
            }
            return result;
        }

        private static IEnumerable<object> GetKeysDownTo(AggregationStructure ast, object key, IGeographicStructure target, CheckAreaInFlags flags)
        {
            // Expands the keys by one level per step through each level's GetBaseAreaKeysIn until
            // target is reached. Duplicates are kept. Example: C's district 1 holds B districts 4
            // and 6, which hold root keys a,b and b,c, so going down to the root yields a, b, b,
            // c. If target is not in the chain, the walk stops at the first level that is not an
            // aggregation.
            IEnumerable<object> current = new[] { key };
            IGeographicStructure level = ast;
            int guard = 0;
            while (!ReferenceEquals(level, target) && level is AggregationStructure lvlAst && guard++ < 1000)
            {
                var next = new List<object>();
                foreach (object k in current)
                    next.AddRange(GetBaseAreaKeysIn(lvlAst, k, flags));
                current = next;
                level = lvlAst.BaseLayer;
                if (level == null)
                    break;
            }
            return current;
        }

        /// <summary>
        /// Schlüssel der Wurzelebene, die (über alle Zwischenebenen) im Distrikt <paramref name="key"/> liegen
        /// </summary>
        public static IEnumerable<object> GetRootAreaKeysIn(AggregationStructure ast, object key, CheckAreaInFlags flags)
        {
            // The distinct step uses KeyComparer, so root keys 5 and "5" count once, and the
            // result is materialised as a list.
            return GetNondistinctRootAreaKeysIn(ast, key, flags).Distinct(KeyComparer.Instance).ToList();
        }

        public static IEnumerable<object> GetNondistinctRootAreaKeysIn(AggregationStructure ast, object key, CheckAreaInFlags flags)
        {
            if (ast == null)
                return Enumerable.Empty<object>();
            return GetKeysDownTo(ast, key, ast.RootLayer, flags).ToList();
        }

        /// <summary>
        /// Elemente der Wurzelebene im Distrikt <paramref name="key"/>
        /// </summary>
        public IEnumerable<ILayerElement> GetRootAreasIn(object key)
        {
            // Keys that the root's element indexer does not resolve (a null element) are skipped.
            // The elements are produced lazily.
            var root = RootLayer;
            if (root == null || root.Elements == null)
                yield break;
            foreach (object rk in GetRootAreaKeysIn(this, key, CheckAreaInFlags.Default))
            {
                var el = root.Elements[rk];
                if (el != null)
                    yield return el;
            }
        }

        /// <summary>
        /// Distriktschlüssel in <paramref name="gs"/>, zu denen der Wurzelschlüssel <paramref name="rootKey"/>
        /// gehört. Ist <paramref name="gs"/> keine Aggregationsstruktur, ist das der Schlüssel selbst.
        /// </summary>
        public static IEnumerable<object> GetAggregationKeys(IGeographicStructure gs, object rootKey)
        {
            var ast = gs as AggregationStructure;
            // For any other layer the key already belongs to that layer, so it is returned
            // unchanged.
            if (ast == null)
                return new[] { rootKey };
            return GetAggregationKeys(ast, rootKey, ast.RootLayer);
        }

        /// <summary>
        /// Distriktschlüssel in <paramref name="ast"/>, zu denen der Schlüssel <paramref name="baseKey"/> der
        /// Ebene <paramref name="baseStructure"/> (unterhalb von <paramref name="ast"/>) gehört
        /// </summary>
        public static IEnumerable<object> GetAggregationKeys(AggregationStructure ast, object baseKey, IGeographicStructure baseStructure)
        {
            // Works in the opposite direction to GetKeysDownTo. It first collects the levels from
            // ast down to just above baseStructure, then maps the key upward through each level's
            // reference, starting at the lowest.
            if (ast == null)
                return new[] { baseKey };
            if (ReferenceEquals(ast, baseStructure))
                return new[] { baseKey };

            // Pfad von ast hinunter bis zur Ebene baseStructure
            var path = new List<AggregationStructure>();
            IGeographicStructure level = ast;
            int guard = 0;
            while (level is AggregationStructure lvl && !ReferenceEquals(level, baseStructure) && guard++ < 1000)
            {
                path.Add(lvl);
                level = lvl.BaseLayer;
            }

            // A key without an assignment at some level becomes DBNull, and DBNull is then looked
            // up at the next level. Example: root key r; B maps r to 4, C maps 4 to 1 and 2,
            // giving 1, 2. If B maps r to nothing, the result is whatever C assigns to DBNull, or
            // DBNull itself. A level without a reference gives an empty result.
            IEnumerable<object> keys = new[] { baseKey };
            for (int i = path.Count - 1; i >= 0; i--)
            {
                var reference = path[i].Reference;
                if (reference == null)
                    return Enumerable.Empty<object>();
                var next = new List<object>();
                var seen = new HashSet<object>(KeyComparer.Instance);
                foreach (object k in keys)
                {
                    bool any = false;
                    foreach (object agg in reference.BelongsTo(k))
                    {
                        any = true;
                        if (seen.Add(agg))
                            next.Add(agg);
                    }
                    if (!any && seen.Add(DBNull.Value))
                        next.Add(DBNull.Value);
                }
                keys = next;
            }
            return keys;
        }

        /// <summary>
        /// Schlüssel, die einem Distrikt mehrfach zugeordnet wurden (z. B. nach Doppelimporten), werden
        /// protokolliert.
        /// </summary>
        public static void CheckDistinct(IEnumerable keys)
        {
            // Logs one warning for every repeated occurrence, so a key listed three times gives
            // two warnings. Keys that are equal under KeyComparer, such as 5 and "5", count as
            // repeats.
            if (keys == null)
                return;
            var seen = new HashSet<object>(KeyComparer.Instance);
            foreach (object k in keys)
            {
                if (!seen.Add(k))
                    BriveVik.Common.Logging.TraceHelper.TraceWarning(string.Format("AggregationStructure: Schlüssel {0} ist mehrfach zugeordnet.", k), null);
            }
        }

        private static IEnumerable<object> GetBaseKeysOf(AggregationStructure ast, object key)
        {
            // With a dual reference, ContainedSegments answers directly. Otherwise every base key
            // is kept whose targets include key under KeyComparer, so the cost grows with the size
            // of the base layer. The scan is deferred until the result is enumerated.
            var dual = ast.DualReference;
            if (dual != null)
                return dual.ContainedSegments(key).Cast<object>();
            if (ast.Reference == null)
                return Enumerable.Empty<object>();
            return ast.GetBaseKeys().Where(bk => ast.Reference.BelongsTo(bk).Cast<object>().Any(k => KeyComparer.Instance.Equals(k, key)));
        }

        #endregion

        #region Geometrie

        public bool IsAreaShapeCalculated(object key)
        {
            // Looks in the shape cache with default key equality, so a shape cached under int 5 is
            // not found with "5".
            return key != null && m_shapeCache.ContainsKey(key);
        }

        /// <summary>
        /// Umriss eines Distrikts: Vereinigung der Umrisse seiner Wurzelbereiche (zwischengespeichert)
        /// </summary>
        public PolyPolygonF GetAreaShape(object key)
        {
            // A null key gives PolyPolygonF.Empty, which is not cached. Empty root shapes are
            // skipped. A single part is cloned so that disposing the cache never disposes the root
            // element's own shape, and several parts are joined by Union. An empty result is
            // cached as well, so a district without areas is not computed again until its entry is
            // dropped.
            if (key == null)
                return PolyPolygonF.Empty;
            PolyPolygonF shape;
            if (m_shapeCache.TryGetValue(key, out shape))
                return shape;

            var parts = new List<PolyPolygonF>();
            foreach (var el in GetRootAreasIn(key))
            {
                var pp = el.Shape;
                if (pp != null && !pp.IsEmpty)
                    parts.Add(pp);
            }
            if (parts.Count == 0)
                shape = new PolyPolygonF();
            else if (parts.Count == 1)
                shape = parts[0].CloneTyped();
            else
                shape = PolyPolygonF.Union(parts.ToArray());
            m_shapeCache[key] = shape;
            return shape;
        }

        /// <summary>
        /// Ausdehnung eines Distrikts
        /// </summary>
        public RectangleF GetAreaBounds(object key)
        {
            if (key == null)
                return RectangleF.Empty;
            RectangleF r;
            if (m_boundsCache.TryGetValue(key, out r))
                return r;
            // The first flag lets the first placement that is not empty start the rectangle. Empty
            // placements are skipped and never widen it. The result is cached by key and dropped
            // together with the shape by ForgetShapes and ClearShapeCache.
            r = RectangleF.Empty;
            bool first = true;
            foreach (var el in GetRootAreasIn(key))
            {
                RectangleF b = el.ParentPlacement;
                if (b.IsEmpty)
                    continue;
                r = first ? b : RectangleF.Union(r, b);
                first = false;
            }
            m_boundsCache[key] = r;
            return r;
        }

        /// <summary>
        /// Bereich, auf den beim Zoomen auf den Distrikt gezoomt wird
        /// </summary>
        protected virtual RectangleF GetAreaZoomToBounds(object key, object context)
        {
            // The context argument is not used here; the plain bounds are returned.
            return GetAreaBounds(key);
        }

        #endregion

        #region Batch / Sperren

        public void BeginInit()
        {
            BeginInit(true);
        }

        /// <summary>
        /// Beginnt eine Folge von Änderungen; AggregatesChanged wird bis zum letzten EndInit gesammelt.
        /// </summary>
        public void BeginInit(bool raiseComplexAction)
        {
            // Only the outermost call resets the collected state and raises BeginComplexAction;
            // nested calls only count. Reference_BeginComplexAction passes false because it raises
            // BeginComplexAction itself with the reference's arguments.
            m_nBatch++;
            if (m_nBatch == 1)
            {
                m_batchChanged = false;
                m_batchReasons = 0;
                m_batchPhysicalMapChange = false;
                m_batchChangedAggregates.Clear();
                if (raiseComplexAction && BeginComplexAction != null)
                    BeginComplexAction(this, new ComplexAggregationActionArgs { Description = "AggregationStructure.BeginInit", IsOutermostAction = true });
            }
        }

        public void EndInit()
        {
            EndInit(true);
        }

        public void EndInit(bool raiseComplexAction)
        {
            // An EndInit without a matching BeginInit is ignored, and only the outermost call
            // reports. Every event it raises carries all keys collected in the batch and the
            // batch-wide map flag. Example: adding a district, recolouring it and moving an
            // assignment gives three events in the order DistrictAdded, MetaDataChanged,
            // ReferenceChanged, each marked BatchModeEnd and each with physical map change true.
            if (m_nBatch <= 0)
                return;
            m_nBatch--;
            if (m_nBatch > 0)
                return;

            if (m_batchChanged)
            {
                // The collected keys and the flag are cleared before any handler runs. Handlers
                // run with the depth at zero, so changes they cause are raised at once and are not
                // mixed into this report.
                var changed = m_batchChangedAggregates.ToArray();
                m_batchChangedAggregates.Clear();
                m_batchChanged = false;
                // Districts added, removed or rekeyed, and names, colours and locks, are each reported apart from the
                // batch's other changes: a map layer skips an event with such a reason (the district layers leave the
                // first to the structure, the border layer the second) and would skip the assignments changed with them.
                var core = m_batchReasons & (AggregatesChangedEventArgs.Reasons.KeyChanged | AggregatesChangedEventArgs.Reasons.DistrictAdded | AggregatesChangedEventArgs.Reasons.DistrictRemoved);
                var meta = m_batchReasons & (AggregatesChangedEventArgs.Reasons.MetaDataChanged | AggregatesChangedEventArgs.Reasons.ReferenceMetadataChanged);
                bool physicalMapChange = m_batchPhysicalMapChange;
                // The order is the key and district reasons first, then metadata, then everything
                // else. Groups that are empty raise nothing.
                foreach (var reason in new[] { core, meta, m_batchReasons & ~core & ~meta }.Where(r => r != 0))
                {
                    var args = new AggregatesChangedEventArgs(changed, null, AggregatesChangedEventArgs.SenderStates.BatchModeFinished,
                        reason | AggregatesChangedEventArgs.Reasons.BatchModeEnd, physicalMapChange);
                    if (BeforeAggregatesChanged != null)
                        BeforeAggregatesChanged(this, args);
                    if (AfterAggregatesChanged != null)
                        AfterAggregatesChanged(this, args);
                }
            }
            // Raised once the batch's changes are reported: its handlers may begin a batch of their own (a district
            // removal that synchronises the reference), which would drop what this one collected.
            if (raiseComplexAction && EndComplexAction != null)
                EndComplexAction(this, new ComplexAggregationActionArgs { Description = "AggregationStructure.EndInit", IsOutermostAction = true });
            CheckReadyStateChanged();
        }

        public void SuspendCheckLocks()
        {
            m_nSuspendCheckLocks++;
        }

        public void ResumeCheckLocks()
        {
            // An extra resume at zero is ignored, so the lock checks never become suspended
            // because of an unbalanced call.
            if (m_nSuspendCheckLocks > 0)
                m_nSuspendCheckLocks--;
        }

        public void SuspendAutoReferenceSynchronisation()
        {
            m_nSuspendAutoReferenceSynchronisation++;
        }

        /// <summary>
        /// Nimmt die automatische Nachführung wieder auf; mit <paramref name="force"/> wird eine während
        /// der Unterbrechung aufgelaufene Nachführung gleich ausgeführt.
        /// </summary>
        public void ResumeAutoReferenceSynchronisation(bool force)
        {
            // Without force, the pending keys stay in the set and wait for a later forced resume
            // at count zero; they are not discarded. Resuming while other suspensions are still
            // active never runs them.
            if (m_nSuspendAutoReferenceSynchronisation > 0)
                m_nSuspendAutoReferenceSynchronisation--;
            if (m_nSuspendAutoReferenceSynchronisation == 0 && force && m_pendingAutoReferenceSynchronisation.Count > 0)
            {
                var deletedKeys = m_pendingAutoReferenceSynchronisation.ToArray();
                m_pendingAutoReferenceSynchronisation.Clear();
                SynchronizeReference(deletedKeys);
            }
        }

        /// <summary>
        /// Führt die Referenz den Distriktdaten nach: Zuordnungen auf gelöschte Distrikte, die es im
        /// Distriktdatenspeicher nicht mehr gibt, zeigen danach auf DBNull (nicht zugeordnet).
        /// </summary>
        private void SynchronizeReference(IEnumerable<object> deletedKeys)
        {
            // These checks come before the suspension test, so with no store, a reference that
            // cannot be written, or synchronisation off, deleted keys are not even remembered. A
            // district key is redirected only if it was deleted and is not back in the store, for
            // example after being re-added in the same batch.
            var writable = m_reference as IWritableReference;
            if (m_propertyStore == null || writable == null || !writable.CanModifyReference || !m_autoSynchronizeReference)
                return;
            if (m_nSuspendAutoReferenceSynchronisation > 0)
            {
                m_pendingAutoReferenceSynchronisation.UnionWith(deletedKeys);
                return;
            }
            var stored = new HashSet<object>(m_propertyStore.StoredKeys.Cast<object>(), KeyComparer.Instance);
            var deleted = new HashSet<object>(deletedKeys, KeyComparer.Instance);
            var args = new AutoUpdateEventArgs(AutoUpdateEventArgs.Operationen.SynchronizingDistrictData);
            if (BeforeAutoUpdateData != null)
                BeforeAutoUpdateData(this, args);
            UpdatingReferenceInfos = true;
            try
            {
                // The targets are collected into a list before anything changes, so the reference
                // is not being enumerated while it is modified. Example: base a→7, b→7, c→8 with 7
                // deleted calls ChangeReferenceTarget(7, DBNull) once, and a and b become
                // unassigned. The finally block always pairs AfterAutoUpdateData with
                // BeforeAutoUpdateData.
                var gone = writable.SourceKeys.Cast<object>().SelectMany(baseKey => writable.BelongsTo(baseKey).Cast<object>())
                    .Where(aggKey => aggKey != null && !(aggKey is DBNull) && deleted.Contains(aggKey) && !stored.Contains(aggKey)).Distinct(KeyComparer.Instance).ToList();
                foreach (object aggKey in gone)
                    writable.ChangeReferenceTarget(aggKey, DBNull.Value);
            }
            finally
            {
                UpdatingReferenceInfos = false;
                if (AfterAutoUpdateData != null)
                    AfterAutoUpdateData(this, args);
            }
        }

        #endregion

        #region Reaktionen auf Referenz und Distriktdaten

        private void AttachReference(IReference r)
        {
            if (r == null)
                return;
            // Set, added and deleted assignments all go to one handler. The reference's complex
            // actions are mirrored into a batch of this structure, so its individual changes are
            // reported together.
            r.ReferenceReset += Reference_ReferenceReset;
            r.ReadyStateChanged += Inner_ReadyStateChanged;
            var w = r as IWritableReference;
            if (w != null)
            {
                w.AfterSetReference += Reference_AfterSetReference;
                w.ReferenceAdded += Reference_AfterSetReference;
                w.ReferenceDeleted += Reference_AfterSetReference;
            }
            var ca = r as IComplexAggregationAction;
            if (ca != null)
            {
                ca.BeginComplexAction += Reference_BeginComplexAction;
                ca.EndComplexAction += Reference_EndComplexAction;
            }
        }

        private void DetachReference(IReference r)
        {
            if (r == null)
                return;
            // Removes exactly the handlers AttachReference added. Removing a handler that was
            // never attached leaves an event unchanged, so a reference without the optional
            // interfaces is fine.
            r.ReferenceReset -= Reference_ReferenceReset;
            r.ReadyStateChanged -= Inner_ReadyStateChanged;
            var w = r as IWritableReference;
            if (w != null)
            {
                w.AfterSetReference -= Reference_AfterSetReference;
                w.ReferenceAdded -= Reference_AfterSetReference;
                w.ReferenceDeleted -= Reference_AfterSetReference;
            }
            var ca = r as IComplexAggregationAction;
            if (ca != null)
            {
                ca.BeginComplexAction -= Reference_BeginComplexAction;
                ca.EndComplexAction -= Reference_EndComplexAction;
            }
        }

        private void AttachPropertyStore(IDistrictDataProvider p)
        {
            if (p == null)
                return;
            // Every store event is forwarded to one handler here. DetachPropertyStore removes the
            // same set.
            p.ReadyStateChanged += Inner_ReadyStateChanged;
            p.DistrictAdding += PropertyStore_DistrictAdding;
            p.DistrictAdded += PropertyStore_DistrictAdded;
            p.DistrictKeyChanging += PropertyStore_DistrictKeyChanging;
            p.DistrictKeyChanged += PropertyStore_DistrictKeyChanged;
            p.DistrictDeleting += PropertyStore_DistrictDeleting;
            p.DistrictDeleted += PropertyStore_DistrictDeleted;
            p.MetadataChanged += PropertyStore_MetadataChanged;
        }

        private void DetachPropertyStore(IDistrictDataProvider p)
        {
            if (p == null)
                return;
            p.ReadyStateChanged -= Inner_ReadyStateChanged;
            p.DistrictAdding -= PropertyStore_DistrictAdding;
            p.DistrictAdded -= PropertyStore_DistrictAdded;
            p.DistrictKeyChanging -= PropertyStore_DistrictKeyChanging;
            p.DistrictKeyChanged -= PropertyStore_DistrictKeyChanged;
            p.DistrictDeleting -= PropertyStore_DistrictDeleting;
            p.DistrictDeleted -= PropertyStore_DistrictDeleted;
            p.MetadataChanged -= PropertyStore_MetadataChanged;
        }

        private void Inner_ReadyStateChanged(object sender, EventArgs e)
        {
            // A change in the readiness of the reference or store changes which keys exist, so
            // caches are dropped before the ready state is checked again.
            InvalidateCaches();
            CheckReadyStateChanged();
        }

        private void Reference_ReferenceReset(object sender, EventArgs e)
        {
            // Null keys tell listeners that every district may have changed.
            InvalidateCaches();
            RaiseAggregatesChanged(null, AggregatesChangedEventArgs.Reasons.ReferenceReset);
        }

        private void Reference_AfterSetReference(object sender, ChangeReferenceEventArgs e)
        {
            // Both the old and the new district lose their cached shape, because a base area moved
            // from one to the other. Example: a base key moved from 3 to 5 reports 3 and 5 with
            // ReferenceChanged, which counts as a map change. The subclass hook runs before any
            // listener.
            m_keyToIndexMapperValid = false;
            ForgetShapes(e.OldKey, e.NewKey);
            OnAfterSetReference(e);
            RaiseAggregatesChanged(new[] { e.OldKey, e.NewKey }.Where(k => k != null).ToArray(), AggregatesChangedEventArgs.Reasons.ReferenceChanged);
        }

        private void Reference_BeginComplexAction(object sender, ComplexAggregationActionArgs e)
        {
            // The batch is opened before listeners are told, so the reference's individual changes
            // are collected until its action ends.
            BeginInit(false);
            if (BeginComplexAction != null)
                BeginComplexAction(this, e);
        }

        private void Reference_EndComplexAction(object sender, ComplexAggregationActionArgs e)
        {
            // Here the EndComplexAction listeners run before EndInit(false) reports the collected
            // changes, the reverse of the order in EndInit(true).
            if (EndComplexAction != null)
                EndComplexAction(this, e);
            EndInit(false);
        }

        private void PropertyStore_DistrictAdding(object sender, DistrictAddedEventArgs e)
        {
            // A cancellation set by any BeforeAggregateCreated handler is copied back to the
            // store's arguments together with its reason.
            var args = new AggregateCreatedEventArgs { Key = e.Key };
            if (BeforeAggregateCreated != null)
                BeforeAggregateCreated(this, args);
            if (args.Cancel)
            {
                e.Cancel = true;
                e.ReasonForCancellation = args.ReasonForCancellation;
            }
        }

        private void PropertyStore_DistrictAdded(object sender, DistrictAddedEventArgs e)
        {
            // Defaults are filled in first, so AfterAggregateCreated handlers already see a name,
            // a fill and a weight.
            InitializeNewDistrict(e);
            m_keyToIndexMapperValid = false;
            if (AfterAggregateCreated != null)
                AfterAggregateCreated(this, new AggregateCreatedEventArgs { Key = e.Key });
            RaiseAggregatesChanged(new[] { e.Key }, AggregatesChangedEventArgs.Reasons.DistrictAdded);
        }

        private void PropertyStore_DistrictKeyChanging(object sender, DistrictKeyChangeEventArgs e)
        {
            // A locked key cancels the change without raising KeyChanging. While the checks are
            // suspended, only the KeyChanging handlers can refuse the change.
            if (CheckLocks)
            {
                var dd = GetDistrictData(e.OldKey);
                if (dd != null && dd.LockState != null && dd.LockState.PreventKeyChange)
                {
                    e.Cancel = true;
                    e.ReasonForCancellation = string.Format("Der Schlüssel von {0} ist gesperrt.", e.OldKey);
                    return;
                }
            }
            var args = new KeyChangingEventArgs(e.OldKey, e.NewKey);
            if (KeyChanging != null)
                KeyChanging(this, args);
            if (args.Cancel)
            {
                e.Cancel = true;
                e.ReasonForCancellation = args.ReasonForCancellation;
            }
        }

        private void PropertyStore_DistrictKeyChanged(object sender, DistrictKeyChangeEventArgs e)
        {
            // Zuordnungen auf den alten Schlüssel folgen dem neuen
            var writable = m_reference as IWritableReference;
            if (writable != null && writable.CanModifyReference && m_autoSynchronizeReference)
            {
                var args = new AutoUpdateEventArgs(AutoUpdateEventArgs.Operationen.Umschluesselung);
                if (BeforeAutoUpdateData != null)
                    BeforeAutoUpdateData(this, args);
                UpdatingReferenceInfos = true;
                try
                {
                    writable.ChangeReferenceTarget(e.OldKey, e.NewKey);
                }
                finally
                {
                    UpdatingReferenceInfos = false;
                    if (AfterAutoUpdateData != null)
                        AfterAutoUpdateData(this, args);
                }
            }
            m_keyToIndexMapperValid = false;
            ForgetShapes(e.OldKey, e.NewKey);
            OnDistrictKeyChanged(e);
            if (KeyChanged != null)
                KeyChanged(this, new KeyChangedEventArgs(e.OldKey, e.NewKey));
            RaiseAggregatesChanged(new[] { e.OldKey, e.NewKey }, AggregatesChangedEventArgs.Reasons.KeyChanged);
        }

        private void PropertyStore_DistrictDeleting(object sender, DistrictDeletionEventArgs e)
        {
            // A district locked against deletion is refused before BeforeDeleteDistrict is raised.
            if (CheckLocks)
            {
                var dd = GetDistrictData(e.Key);
                if (dd != null && dd.LockState != null && dd.LockState.PreventDelete)
                {
                    e.Cancel = true;
                    e.ReasonForCancellation = string.Format("{0} ist gegen Löschen gesperrt.", e.Key);
                    return;
                }
            }
            // The bag is stored under the key before the handlers run, so they can fill it and
            // AfterDeleteDistrict receives it. A cancelled deletion leaves its bag stored until a
            // later deletion of the same key replaces it.
            var properties = new PropertyBag();
            if (e.Key != null)
                m_deletingDistrictProperties[e.Key] = properties;
            var args = new BeforeDeleteDistrictEventArgs(e.Key, properties);
            if (BeforeDeleteDistrict != null)
                BeforeDeleteDistrict(this, args);
            if (args.Cancel)
            {
                e.Cancel = true;
                e.ReasonForCancellation = args.ReasonForCancellation;
            }
        }

        private void PropertyStore_DistrictDeleted(object sender, DistrictDeletionEventArgs e)
        {
            // Assignments to the deleted key are redirected first, or deferred while suspended.
            // Then caches, the location and the bag are cleared, and only then do
            // AfterDeleteDistrict and DistrictRemoved run. If no bag was stored, an empty one is
            // passed.
            SynchronizeReference(new[] { e.Key });
            m_keyToIndexMapperValid = false;
            ForgetShapes(e.Key);
            m_locations.Remove(e.Key);
            PropertyBag properties;
            if (!m_deletingDistrictProperties.TryGetValue(e.Key, out properties))
                properties = new PropertyBag();
            m_deletingDistrictProperties.Remove(e.Key);
            if (AfterDeleteDistrict != null)
                AfterDeleteDistrict(this, new AfterDeleteDistrictEventArgs(e.Key, false, properties));
            RaiseAggregatesChanged(new[] { e.Key }, AggregatesChangedEventArgs.Reasons.DistrictRemoved);
        }

        private void PropertyStore_MetadataChanged(object sender, MetadataChangedEventArgs e)
        {
            // The category is recorded before the event, so AggregatesChanged handlers can read
            // LastMetadataChangeCategory.
            LastMetadataChangeCategory = e.Category;
            OnMetadataChanged(e);
            RaiseAggregatesChanged(new[] { e.Key }, AggregatesChangedEventArgs.Reasons.MetaDataChanged);
        }

        private void ForgetShapes(params object[] keys)
        {
            // Null keys are skipped. Each cached shape is removed before it is disposed, so the
            // cache never holds a disposed shape.
            foreach (object k in keys)
            {
                if (k == null)
                    continue;
                PolyPolygonF pp;
                if (m_shapeCache.TryGetValue(k, out pp))
                {
                    m_shapeCache.Remove(k);
                    if (pp != null)
                        pp.Dispose();
                }
                m_boundsCache.Remove(k);
            }
        }

        /// <summary>
        /// Ein neuer Distrikt erhält Vorgabename, -füllung und -gewicht, soweit nicht gesetzt.
        /// </summary>
        protected virtual void InitializeNewDistrict(DistrictAddedEventArgs e)
        {
            // The event's own data is preferred, and the store is asked only when the event
            // carries none. An empty name, a missing fill and a weight of zero or less are
            // replaced; a weight of -2, for example, becomes 1.
            var dd = e.DistrictData ?? GetDistrictData(e.Key);
            if (dd == null)
                return;
            if (string.IsNullOrEmpty(dd.Name))
                dd.Name = GetDefaultAggregateName(this, e.Key);
            if (dd.Fill == null)
                dd.Fill = GetDefaultAggregateFill(e.Key);
            if (dd.Weight <= 0)
                dd.Weight = GetDefaultAggregateWeight();
        }

        protected virtual void OnAfterSetReference(ChangeReferenceEventArgs e)
        {
        }

        protected virtual void OnDistrictKeyChanged(DistrictKeyChangeEventArgs e)
        {
        }

        protected virtual void OnMetadataChanged(MetadataChangedEventArgs e)
        {
        }

        /// <summary>
        /// Eine tiefere Struktur hat sich geändert; die betroffenen Distrikte dieser Struktur werden gemeldet.
        /// </summary>
        protected virtual void OnRelayedInnerStructureChange(IEnumerable<object> changedAggregates)
        {
        }

        protected virtual void OnReleaseTemporaryObjects()
        {
            // Clears shapes and bounds but leaves the key mapper valid.
            ClearShapeCache();
        }

        // Zuordnungen des alten Basisschlüssels folgen dem neuen
        private void BaseLayer_KeyChanged(object sender, KeyChangedEventArgs e)
        {
            // Unlike rekeying a district, this raises no AutoUpdate events and does not set
            // UpdatingReferenceInfos.
            var writable = m_reference as IWritableReference;
            if (writable != null && writable.CanModifyReference && m_autoSynchronizeReference)
                writable.ChangeReferenceSource(e.OldKey, e.NewKey);
        }

        private void BaseLayer_AfterAggregatesChanged(object sender, AggregatesChangedEventArgs e)
        {
            // The changed base keys are translated into this structure's districts through
            // BelongsTo. Example: base key 17 assigned to 3 is relayed as district 3. Null changed
            // keys in the base event stay null, meaning every district. The base event's
            // map-change flag is passed on as it is and is not derived from the Relayed reason.
            InvalidateCaches();
            List<object> changed = null;
            if (e.ChangedAggregates != null && m_reference != null)
            {
                changed = new List<object>();
                foreach (object baseKey in e.ChangedAggregates)
                    if (baseKey != null)
                        changed.AddRange(m_reference.BelongsTo(baseKey).Cast<object>());
            }
            OnRelayedInnerStructureChange(changed);
            RaiseAggregatesChanged(changed, AggregatesChangedEventArgs.Reasons.Relayed, e.IsPhysicalMapChange);
        }

        /// <summary>
        /// Meldet geänderte Distrikte; im Batch-Modus werden sie bis EndInit gesammelt. Jede Änderung außer an
        /// Metadaten (Name, Farbe, Sperren) ändert die Gebietskarte.
        /// </summary>
        protected void RaiseAggregatesChanged(IEnumerable<object> changedAggregates, AggregatesChangedEventArgs.Reasons reason)
        {
            // Metadata reasons alone do not change the map; any other bit does. Example:
            // MetaDataChanged alone gives false, and MetaDataChanged together with
            // ReferenceChanged gives true.
            RaiseAggregatesChanged(changedAggregates, reason,
                (reason & ~(AggregatesChangedEventArgs.Reasons.MetaDataChanged | AggregatesChangedEventArgs.Reasons.ReferenceMetadataChanged)) != 0);
        }

        private void RaiseAggregatesChanged(IEnumerable<object> changedAggregates, AggregatesChangedEventArgs.Reasons reason, bool isPhysicalMapChange)
        {
            // In a batch, null keys are not recorded, so a batch made only of "all changed"
            // reports ends with an empty key list.
            if (m_nBatch > 0)
            {
                m_batchChanged = true;
                m_batchReasons |= reason;
                m_batchPhysicalMapChange |= isPhysicalMapChange;
                if (changedAggregates != null)
                    foreach (object k in changedAggregates)
                        if (k != null)
                            m_batchChangedAggregates.Add(k);
                return;
            }
            var args = new AggregatesChangedEventArgs(changedAggregates, null, AggregatesChangedEventArgs.SenderStates.Default, reason, isPhysicalMapChange);
            if (BeforeAggregatesChanged != null)
                BeforeAggregatesChanged(this, args);
            if (AfterAggregatesChanged != null)
                AfterAggregatesChanged(this, args);
        }

        private void CheckReadyStateChanged()
        {
            bool ready = Ready;
            // The key mapper is invalidated as well, because it stays empty while the structure is
            // not ready.
            if (ready == m_lastReady)
                return;
            m_lastReady = ready;
            m_keyToIndexMapperValid = false;
            if (ReadyStateChanged != null)
                ReadyStateChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Datenobjekt (Zwischenablage)

        /// <summary>
        /// Formate, in denen die Struktur in die Zwischenablage gestellt werden kann
        /// </summary>
        public IEnumerable<string> GetFormats()
        {
            yield return typeof(AggregationStructure).FullName;
        }

        public object GetData(string format)
        {
            // Only the format named by this class's full name is served, and the answer is the
            // structure itself.
            return format == typeof(AggregationStructure).FullName ? this : null;
        }

        #endregion

        #region Xml

        public XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            // Attributes set the fields directly and raise no PropertyChanged. A missing or
            // unparsable value keeps the current field, and Enum.TryParse also accepts numeric
            // text. Entity-name attributes are stored whenever they are present, even if empty.
            // The reference and the store go through their setters, reference first, so handlers
            // attach and the change events fire.
            var xmlH = new LTXmlReaderHelper(reader);
            string st = xmlH.GetAttribute("StructureType");
            AggregationStructureTypes t;
            if (!string.IsNullOrEmpty(st) && Enum.TryParse(st, out t))
                m_structureType = t;
            string gt = xmlH.GetAttribute("GeometryType");
            GeometricDimension g;
            if (!string.IsNullOrEmpty(gt) && Enum.TryParse(gt, out g))
                m_geometryType = g;
            string ro = xmlH.GetAttribute("ReadOnly");
            bool b;
            if (!string.IsNullOrEmpty(ro) && bool.TryParse(ro, out b))
                m_readOnly = b;
            string asr = xmlH.GetAttribute("AutoSynchronizeReference");
            if (!string.IsNullOrEmpty(asr) && bool.TryParse(asr, out b))
                m_autoSynchronizeReference = b;
            string singular = xmlH.GetAttribute("EntityNameSingular");
            if (singular != null)
                m_entityNames[Convert.ToString(EntityNameArgs.Singular)] = singular;
            string plural = xmlH.GetAttribute("EntityNamePlural");
            if (plural != null)
                m_entityNames[Convert.ToString(EntityNameArgs.Plural)] = plural;
            xmlH.ReadElements();
            // Their data sources are set again by the document's bindings.
            var reference = xmlH.Read<IReference>("Reference");
            if (reference != null)
                Reference = reference;
            var store = xmlH.Read<IDistrictDataProvider>("DistrictPropertyStore");
            if (store != null)
                DistrictPropertyStore = store;
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            // Booleans are written as True or False, which bool.TryParse in ReadXml reads back.
            // Null entity names are left out and empty ones are written. The reference and the
            // store are written only if they implement IXmlSerializable.
            var xmlH = new LTXmlWriterHelper(writer);
            xmlH.WriteAttributeString("StructureType", m_structureType.ToString());
            xmlH.WriteAttributeString("GeometryType", m_geometryType.ToString());
            xmlH.WriteAttributeString("ReadOnly", m_readOnly.ToString());
            xmlH.WriteAttributeString("AutoSynchronizeReference", m_autoSynchronizeReference.ToString());
            string name;
            if (m_entityNames.TryGetValue(Convert.ToString(EntityNameArgs.Singular), out name) && name != null)
                xmlH.WriteAttributeString("EntityNameSingular", name);
            if (m_entityNames.TryGetValue(Convert.ToString(EntityNameArgs.Plural), out name) && name != null)
                xmlH.WriteAttributeString("EntityNamePlural", name);
            if (m_reference is IXmlSerializable)
                xmlH.Write("Reference", (IXmlSerializable)m_reference);
            if (m_propertyStore is IXmlSerializable)
                xmlH.Write("DistrictPropertyStore", (IXmlSerializable)m_propertyStore);
        }

        #endregion

        #region IDisposable

        public virtual void Dispose()
        {
            // Calling Dispose a second time does nothing. Afterwards Ready is false and cached
            // shapes are disposed.
            if (m_disposed)
                return;
            m_disposed = true;
            DetachReference(m_reference);
            DetachPropertyStore(m_propertyStore);
            ClearShapeCache();
            PropertyChanged = null;
            ReadyStateChanged = null;
            BeforeAggregatesChanged = null;
            AfterAggregatesChanged = null;
        }

        #endregion

        #region Schlüsselvergleich

        /// <summary>
        /// Schlüsselvergleich der Struktur: Zahlen und Texte mit gleichem Wert gelten als gleich.
        /// </summary>
        private sealed class KeyComparer : IEqualityComparer<object>
        {
            /// <summary>
            /// Keys count as equal if Equals says so or if their invariant text matches: 5, 5L and
            /// "5" are equal, and 5.0 is written as "5", so it matches as well. The hash is built
            /// from the same text, so keys with equal text land in the same bucket.
            /// </summary>
            public static readonly KeyComparer Instance = new KeyComparer();

            /// <summary>
            /// The new modifier hides the static object.Equals(object, object); this instance
            /// method implements the interface.
            /// </summary>
            public new bool Equals(object x, object y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x == null || y == null)
                    return false;
                if (x.Equals(y))
                    return true;
                return string.Equals(Normalize(x), Normalize(y), StringComparison.Ordinal);
            }

            public int GetHashCode(object obj)
            {
                return obj == null ? 0 : Normalize(obj).GetHashCode();
            }

            private static string Normalize(object o)
            {
                return Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        #endregion
    }
}
