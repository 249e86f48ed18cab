/*
 * Builds, on demand, a two-way mapping between the feature ids of an OGR layer and a dense running
 * index (0, 1, 2, … in the order the ids were first met), plus an optional map from key-column
 * value to FID. Entries enter only through InternalAppendEntry. Lookups by position, FID or key
 * call it after a miss that the layer can resolve, and FillPartial and FillComplete call it in
 * bulk. Each append raises Changed unless a suppression counter is above zero; the bulk fills and
 * BeginInit/EndInit instead raise one Changed at the end. EvolvingIndexPool hands out one index
 * per layer identity and holds it only weakly, so the garbage collector can reclaim it.
 */
using System;
using System.Collections.Generic;
using System.Data;

using BriveVik.Common.Comparison;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Layer.Data
{
    /// <summary>
    /// Maps the feature ids of a layer to a running index and to the values
    /// of the key column; filled on demand.
    /// </summary>        
    public class EvolvingIndex
        : ISupportsReleaseTemporaryObjects, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// The layer every lookup and scan reads from; it is set once in the constructor.
        /// </summary>
        public OGRWrapper.Layer OgrLayer { get; private set; }

        /// <summary>
        /// _indexToFID and _fidToIndex are kept inverse: list position n holds the FID whose
        /// dictionary value is n. Only InternalAppendEntry writes both, and FillComplete clears
        /// both together.
        /// </summary>
        private List<FeatureID> _indexToFID = new List<FeatureID>();
        private Dictionary<FeatureID, UInt32> _fidToIndex = new Dictionary<FeatureID, UInt32>();

        /// <summary>
        /// Zero-based index of the key column or int.MaxValue if there is no
        /// such column.
        /// </summary>
        private int _keyColumnIndex = int.MaxValue;
        /// <summary>
        /// Key value to FID, compared with LTGeneralKeyComparer. It stays null until a key lookup
        /// needs it, is dropped again by FillComplete and CheckReleaseTemporaryObjects, and is then
        /// rebuilt from _indexToFID on the next key access.
        /// </summary>
        private Dictionary<object, FeatureID> _keyToFid;
        /// <summary>
        /// Result of FIDToIndex for empty FIDs and FIDs the layer does not know; uint.MaxValue lies
        /// above any position an int-sized list can have.
        /// </summary>
        protected internal const System.UInt32 /*uint*/ KEYNOTFOUND = System.UInt32.MaxValue;
        /// <summary>
        /// Counts how often _keyToFid had to be built; from 100 builds on, the assertion in
        /// EnsureKeyToFid reports it.
        /// </summary>
        private long _singleKeyRequests;

        /// <summary>
        /// EvolvingIndexPool.GetEvolvingIndex creates instances through this internal constructor.
        /// </summary>
        internal EvolvingIndex( OGRWrapper.Layer ogrLayer, int keyColumnIndex )
        {
            this.OgrLayer = ogrLayer;
            // The layer passes -1 when it has no key column: then the FID (a uint, the layer's KeyType) is the key.
            _keyColumnIndex = keyColumnIndex < 0 ? int.MaxValue : keyColumnIndex;
        }

        #region Changed-Event
        public event EventHandler Changed;

        /// <summary>
        /// Nesting counter: FillComplete, FillPartial and BeginInit each add one, and their ends
        /// remove one. While it is positive, RaiseChanged only counts into _supressedChanges.
        /// </summary>
        private int _supressChanged;
        private int _supressedChanges;

        private void RaiseChanged()
        {
            // Example: FillPartial appending 50 FIDs passes through here 50 times and leaves
            // _supressedChanges at 50; its finally block then raises Changed once.
            if( _supressChanged > 0 )
            {
                _supressedChanges++;
                return;
            }

            if( Changed != null )
                Changed( this, EventArgs.Empty );
        }

        #endregion Changed-Event

        #region int KeyColumnIndex { get; }

        public int KeyColumnIndex { get { return _keyColumnIndex; } }

        #endregion int KeyColumnIndex { get; }

        public int FilledCount
        {
            get
            {
                return _indexToFID.Count;
            }
        }

        public bool IsComplete
        {
            get
            {
                // The feature count is queried from the layer on every call; the index counts as
                // complete once it has at least as many entries as the layer has features.
                bool bIsComplete = FilledCount >= OgrLayer.GetFeatureCount();
                return bIsComplete;
            }
        }

        /// <summary>
        /// Builds the key map from the FIDs already indexed, reading each key through FIDToKey,
        /// which costs one layer read per FID. After that, InternalAppendEntry keeps the map
        /// current.
        /// </summary>
        private void EnsureKeyToFid()
        {
            if( _keyToFid != null )
                return;

            if( KeyColumnIndex < 0 )
                return;
            
            _singleKeyRequests++;

            TraceHelper.Assert(_singleKeyRequests < 100, "Ineffizient, wenn für viele Einzelfeatures der Key ermittelt werden muss.", false);

            // The capacity is the feature count plus one, capped at 100000. For example, a layer
            // of 2500 features gets 2501, and one with a million features gets 100000.
            int capacity = Math.Min(100000, (int)OgrLayer.GetFeatureCount() + 1);
            _keyToFid = new Dictionary<object, FeatureID>(
                capacity, 
                LTGeneralKeyComparer.Instance
            );

            // A FID whose key reads as null is skipped. If two FIDs share a key, the map keeps the
            // one that comes later in index order.
            foreach( var fid in _indexToFID )
            {
                var key = FIDToKey(fid);
                TraceHelper.Assert( key != null, "_indexToFID enthält FID, zu dem OgrLayer.GetFeatureInfos keinen Key liefert!", false );
                if( key != null )
                {
                    _keyToFid[key] = fid;
                    this.RaiseChanged();
                }
            }
        }

        /// <summary>
        /// Appends without a duplicate check, so the caller must know fid is not indexed yet. Empty
        /// or invalid FIDs throw before any state changes.
        /// </summary>
        private System.UInt32 /*uint*/ InternalAppendEntry(FeatureID fid)
        {
            if (fid == null)
                throw new ArgumentNullException("fid");

            if (fid.IsEmpty)
                throw new ArgumentOutOfRangeException("fid", "FeatureID darf nicht leer sein.");

            if (!FeatureID.HasValidContent(fid))
                throw new ArgumentOutOfRangeException("fid", "FeatureID hat ungültigen Inhalt.");

            // The new index is the old count, which keeps indices dense: with 3 entries (0..2) the
            // next FID gets 3.
            uint index = (uint)_indexToFID.Count;
            _fidToIndex[fid] = index;
            _indexToFID.Add(fid);

            // If the key map was still null, EnsureKeyToFid already includes this fid, because it
            // was just added to the list; the assignment below then stores it again at the cost of
            // one more layer read.
            if (KeyColumnIndex != int.MaxValue)
            {
                EnsureKeyToFid();
                _keyToFid[FIDToKey(fid)] = fid;
            }

            this.RaiseChanged();
            return index;
        }

        /// <summary>
        /// With checkExists, a FID that is already indexed returns its existing index instead of
        /// being appended. AppendEntry and the layer scans use this guarded path.
        /// </summary>
        private System.UInt32 /*uint*/ InternalAppendEntry(FeatureID fid, bool checkExists)
        {
            System.UInt32 /*uint*/ index = KEYNOTFOUND;
            if (checkExists)
                if (_fidToIndex.TryGetValue(fid, out index))
                    return index;
            return InternalAppendEntry(fid);
        }

        public void AppendEntry(FeatureID fid)
        {
            this.InternalAppendEntry(fid, true);
        }

        /// <summary>
        /// Gets whether the key has already been stored.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool IsKeyStored(object key)
        {
            // Looks the key up as KeyToFID does, without reading the layer; without a key column
            // the FID is the key.
            bool bFound = !FeatureID.IsNullOrEmpty(KeyToFID(key, false));
            return bFound;
        }

        #region TFID KeyToFID(object key)
        public FeatureID KeyToFID(object key)
        {
            return KeyToFID(key, true);
        }
        /// <summary>
        /// With appendIfMissing false, only what is already indexed or in the key map is consulted.
        /// With true, a miss falls back to reading the layer and indexes what it finds.
        /// </summary>
        public FeatureID KeyToFID(object key, bool appendIfMissing)
        {
            FeatureID fid = FeatureID.Empty;

            if (KeyColumnIndex == int.MaxValue)
            {
                // Without a key column the FID is the key; a key of no feature gives Empty, as below.
                if (!uint.TryParse(Convert.ToString(key, System.Globalization.CultureInfo.InvariantCulture), out uint ogrFid))
                    return fid;
                fid = new FeatureID(ogrFid);
                // With appending, FIDToIndex reads the layer and indexes the FID if the feature
                // exists; without it, only the existing index is checked. Example: key "42" yields
                // FID 42 only if feature 42 is indexed or, when appending, exists in the layer.
                bool found = appendIfMissing ? FIDToIndex(fid) != KEYNOTFOUND : _fidToIndex.ContainsKey(fid);
                return found ? fid : FeatureID.Empty;
            }

            EnsureKeyToFid();

            // On a miss without appendIfMissing, the return value is whatever TryGetValue left in
            // fid, so callers test it with FeatureID.IsNullOrEmpty, as IsKeyStored does.
            if (_keyToFid.TryGetValue(key, out fid) || !appendIfMissing)
                return fid;

            // A complete index has every feature in the key map, so a miss here means no feature
            // has this key, and the layer is not queried.
            if (IsComplete)
                return FeatureID.Empty;

            TraceHelper.Assert(false, "Performance-Warnung: Abruf von Features über Key verwendet den Cache nicht!", false);

            // The attribute filter on the key column quotes string keys and doubles embedded
            // single quotes (a'b becomes 'a''b'); other types are written with key.ToString().
            var key_col = OgrLayer.GetColumnDefinition()[KeyColumnIndex];
            var filter  = key_col.DataType == typeof(string)
                ? key_col.ColumnName + "='" + key.ToString().Replace("'", "''") + "'"
                : key_col.ColumnName +   "="  + key.ToString();

            // Only the first matching feature is taken: its FID is indexed and the scan is
            // cancelled. If nothing matches, fid keeps the value from the failed lookup.
            OgrLayer.ForEachFeatureWith( filter, RequiredFeatureInfos.FID, _feature =>
            {
                fid = _feature.FID;
                InternalAppendEntry(fid, true);
                return FeatureOperationResult.Cancel;
            } );

            return fid;
        }
        #endregion TFID KeyToFID(object key)
        
        #region object FIDToKey(TFID fid)
        /// <summary>
        /// Without a key column, the key is the FID boxed as uint. Otherwise the value is read from
        /// the feature: a missing feature gives null and an empty field gives DBNull.Value, so the
        /// two cases stay distinguishable.
        /// </summary>
        public object FIDToKey(FeatureID fid)
        {
            if( KeyColumnIndex == int.MaxValue )
                return fid.IsEmpty ? null : (object)(uint)fid.OgrFidValue;

            if( fid.IsEmpty )
            {
                TraceHelper.Assert(false, "fid.IsEmpty, sollte in diesem Fall nicht aufgerufen werden.", false);
                return null;
            }

            FeatureInfos fi = OgrLayer.GetFeatureInfos(fid, RequiredFeatureInfos.FID);
            if( fi == null )
                return null;


            object data = fi.GetData(KeyColumnIndex);

            if( data == null )
                return DBNull.Value;

            return data;
        }
        #endregion object FIDToKey(TFID fid)

        #region long FIDToIndex(TFID fid)
        /// <summary>
        /// A FID not yet indexed is looked up in the layer and, if it exists, appended, so a
        /// successful miss grows the index by one entry. Empty or unknown FIDs give KEYNOTFOUND.
        /// </summary>
        public System.UInt32 /*uint*/ FIDToIndex(FeatureID fid)
        {
            System.UInt32 /*uint*/ nIndex = KEYNOTFOUND;
            if (FeatureID.IsNullOrEmpty(fid))
                return System.UInt32.MaxValue;

            if (_fidToIndex.TryGetValue(fid, out nIndex))
                return nIndex;

            FeatureInfos featureInfo = OgrLayer.GetFeatureInfos( fid, RequiredFeatureInfos.FID );
            if( featureInfo == null )
                return KEYNOTFOUND;

            nIndex = InternalAppendEntry(fid);
            return nIndex;
        }
        #endregion long FIDToIndex(TFID fid)

        #region TFID IndexToFID(long nIndex)
        /// <summary>
        /// Positions already indexed come straight from the list. Otherwise the layer is scanned
        /// from its start, indexing new FIDs until the list is longer than index; with 10 entries
        /// and index 14, the scan stops once the 15th entry is appended.
        /// </summary>
        public FeatureID IndexToFID(System.UInt32 /*uint*/ index)
        {
            if (index < _indexToFID.Count)
                return _indexToFID[(int)index];

            // asure at least as long as requested
            OgrLayer.ForEachFeature( RequiredFeatureInfos.FID, _featureInfo =>
            {
                InternalAppendEntry(_featureInfo.FID, true);
                return _indexToFID.Count > index
                    ? FeatureOperationResult.Cancel
                    : FeatureOperationResult.Success;
            } );

            // Reached when the layer has fewer than index + 1 features.
            if (index >= _indexToFID.Count)
                throw new InvalidOperationException("Fehler bei der Indexerstellung");
            FeatureID fid = _indexToFID[(int)index];
            return fid;
        }
        #endregion TFID IndexToFID(long nIndex)

        #region object IndexToKey(long nIndex)
        /// <summary>
        /// Can trigger a layer scan through IndexToFID and then one feature read through FIDToKey.
        /// </summary>
        public object IndexToKey(System.UInt32 /*uint*/ nIndex)
        {
            FeatureID fid = this.IndexToFID(nIndex);
            return FIDToKey(fid);
        }
        #endregion object IndexToKey(long nIndex)

        #region long KeyToIndex(object key)
        /// <summary>
        /// KeyToFID appends on a miss, so a key found in the layer is indexed before FIDToIndex
        /// runs. An unknown key ends in KEYNOTFOUND through the null-or-empty check in FIDToIndex.
        /// </summary>
        public System.UInt32 /*uint*/ KeyToIndex(object key)
        {
            FeatureID fid = this.KeyToFID(key);
            System.UInt32 index = FIDToIndex(fid);
            return index;
        }
        #endregion long KeyToIndex(object key)

        /// <summary>
        /// Rebuilds from scratch: both maps are cleared, and the key map is dropped so it is
        /// rebuilt lazily. Every feature is then appended in layer order through the unchecked
        /// InternalAppendEntry.
        /// </summary>
        public void FillComplete()
        {
            _fidToIndex.Clear();
            _indexToFID.Clear();
            _keyToFid = null;
            _supressChanged++;

            try
            {
                OgrLayer.ForEachFeature( RequiredFeatureInfos.Basic, _featureInfo =>
                {
                    this.InternalAppendEntry(_featureInfo.FID);
                    return FeatureOperationResult.Success;
                } );
            }
            finally
            {
                _supressChanged--;
                // One Changed stands for all appends suppressed during the scan; the counter is
                // then reset for the next batch.
                if( _supressedChanges > 0 )
                    this.RaiseChanged();
                _supressedChanges = 0;
            }
        }

        /// <summary>
        /// Grows the index to at least requiredFeatureCount entries. Features the layer holds in
        /// its cache come first; if that is not enough, the layer is scanned from its start until
        /// the count is reached or the features run out.
        /// </summary>
        public void FillPartial(int requiredFeatureCount)
        {
            if( _indexToFID.Count >= requiredFeatureCount )
                return;

            _supressChanged++;
            try
            {
                OgrLayer.ForEachCachedFeature( _featureInfo =>
                {
                    // A FID that is already indexed keeps its index and is not appended again,
                    // here and in the scan below.
                    this.InternalAppendEntry(_featureInfo.FID, true);
                    return FeatureOperationResult.Success;
                } );

                if (_indexToFID.Count >= requiredFeatureCount)
                    return;

                OgrLayer.ForEachFeature( RequiredFeatureInfos.Basic, _featureInfo =>
                {
                    this.InternalAppendEntry(_featureInfo.FID, true);
                    return _indexToFID.Count >= requiredFeatureCount
                        ? FeatureOperationResult.Cancel
                        : FeatureOperationResult.Success;
                } );
            }
            finally
            {
                _supressChanged--;
                if( _supressedChanges > 0 )
                    this.RaiseChanged();
                _supressedChanges = 0;
            }
        }

        /// <summary>
        /// Drops only the key map; the FID/index maps stay, and the key map is rebuilt on the next
        /// key lookup.
        /// </summary>
        void ISupportsReleaseTemporaryObjects.CheckReleaseTemporaryObjects()
        {
            _keyToFid = null;
        }
        
        /// <summary>
        /// Suppresses RaiseChanged() until EndInit()
        /// </summary>
        public void BeginInit()
        {
            // Resetting here means changes counted before this call are not reported by the
            // matching EndInit.
            _supressedChanges = 0;
            _supressChanged++;
        }

        /// <summary>
        /// Call RaiseChanged() whenever needed
        /// </summary>
        public void EndInit()
        {            
            // When BeginInit calls are nested, RaiseChanged here only counts again, so Changed
            // fires at the outermost EndInit.
            _supressChanged--;
            if( _supressedChanges > 0 )
                this.RaiseChanged();
        }
    }


    /// <summary>
    /// Process-wide cache of EvolvingIndex instances keyed by layer identity. Entries are weak
    /// references, so an index lives only while something else holds it; a collected one is
    /// recreated empty in the same slot.
    /// </summary>
    internal class EvolvingIndexPool
    {
        public static EvolvingIndexPool Instance { get; } = new EvolvingIndexPool();

        private Dictionary<string, WeakReference<EvolvingIndex>> _createdIndices = new Dictionary<string, WeakReference<EvolvingIndex>>();

        private EvolvingIndexPool()
        { }

        /// <summary>
        /// Joins dataset file name, layer name, key column index, feature type and current feature
        /// count with dots. A changed feature count therefore yields a different key and a new
        /// index.
        /// </summary>
        private static string GetLayerHash( OGRWrapper.Layer ogrLayer, int keyColumnIndex )
        {
            return string.Format(
                "{0}.{1}.{2}.{3}.{4}",
                ogrLayer . Dataset . Filename ,
                ogrLayer.Layername           ,
                keyColumnIndex               ,
                ogrLayer.FeatureType         ,
                ogrLayer.GetFeatureCount()
            );
        }
        
        public EvolvingIndex GetEvolvingIndex(OGRWrapper.Layer ogrLayer, int keyColumnIndex)
        {
            if( ogrLayer == null )
                throw new ArgumentNullException("ogrLayer");

            var hash = GetLayerHash( ogrLayer, keyColumnIndex );

            WeakReference<EvolvingIndex> reference;
            EvolvingIndex evolvingTable = null;
            if( !_createdIndices.TryGetValue(hash, out reference) )
            {
                reference = new WeakReference<EvolvingIndex>( 
                    evolvingTable = new EvolvingIndex( ogrLayer, keyColumnIndex )
                );
                _createdIndices[hash] = reference;
            }
            else if( !reference.TryGetTarget( out evolvingTable ) )
            {
                reference.SetTarget( evolvingTable = new EvolvingIndex( ogrLayer, keyColumnIndex ) );
            }

            if( evolvingTable == null )
                throw new InvalidOperationException("EvolvingIndex could not be created.");

            return evolvingTable;
        }
    }
}
