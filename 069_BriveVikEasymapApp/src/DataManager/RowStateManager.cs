/*
 * Keeps the document's row states, such as select and highlight, as TriState values in m_States,
 * keyed by store key, then by row or element key, then by state type. A table coupled to a layer
 * key by a RegistrationEntry in the register reads and writes under that layer key with the value
 * of its key column, so all tables coupled to the same key share states per element. An uncoupled
 * table uses a private store keyed by its name and holding row objects. SetRowState writes states,
 * pushes select and highlight changes to the layers' elements through ApplyToLayers, and queues
 * list-change notifications that fire once the Begin/End nesting is back at zero. Only the
 * register and the two column-set registries are written to XML; states are not.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.RowState;
using RectangleF = BriveVik.Drawing.RectangleF;
using BriveVik.Easymap.App.DataManager.EMRowState.SpecialUseColumns;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.ElementInfo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace BriveVik.Easymap.App.DataManager
{
    /// <summary>
    /// Hält die Zeilenzustände (markiert, hervorgehoben ...) des Dokuments und die Kopplungen
    /// zwischen Tabellen und Ebenen. Eine Tabelle, die über eine Schlüsselspalte mit einer Ebene
    /// gekoppelt ist, teilt ihre Zustände mit allen anderen Tabellen dieser Ebene und mit den
    /// Elementen der Ebene selbst; ungekoppelte Tabellen halten sie je Zeile.
    /// </summary>
    public class RowStateManager : IXmlSerializable, IDisposable
    {
        /// <summary>
        /// SetRowState treats any store key starting with this prefix as a private table store and
        /// every other key as a layer key.
        /// </summary>
        private const string PrivateStorePrefix = "\u0001";

        private EMDocument m_Document;
        private RegistrationCollection m_Register;
        /// <summary>
        /// Store key → row or element key → state type → value. Inner stores use KeyComparer, and
        /// any missing entry reads as False.
        /// </summary>
        private Dictionary<string, Dictionary<object, Dictionary<RowStateType, TriState>>> m_States = new Dictionary<string, Dictionary<object, Dictionary<RowStateType, TriState>>>();
        /// <summary>
        /// Nesting depth of Begin/End markers; while it is above zero, notifications are only
        /// queued.
        /// </summary>
        private int m_UpdateCount;
        /// <summary>
        /// A set, so each data source gets at most one notification per flush however many rows
        /// changed.
        /// </summary>
        private HashSet<DataSourceBase> m_PendingNotifications = new HashSet<DataSourceBase>();
        /// <summary>
        /// Re-entrancy guard: while ApplyToLayers is updating elements, a nested call to it does
        /// nothing.
        /// </summary>
        private bool m_ApplyingToLayers;

        public RowStateManager(EMDocument document)
        {
            m_Document = document;
            m_Register = new RegistrationCollection(this);
            LatLonColumnSetRegistry = new LatLonColumnSetRegistry();
            AdressColumnSetRegistry = new AdressColumnSetRegistry();
        }

        public EMDocument Document
        {
            get { return m_Document; }
        }

        public RegistrationCollection Register
        {
            get { return m_Register; }
        }

        public LatLonColumnSetRegistry LatLonColumnSetRegistry { get; private set; }

        public AdressColumnSetRegistry AdressColumnSetRegistry { get; private set; }

        public void Dispose()
        {
            // Clearing m_Document makes FindLayers return nothing and AddUndoSavepoint a no-op
            // afterwards.
            m_States.Clear();
            m_PendingNotifications.Clear();
            m_Register.Clear();
            LatLonColumnSetRegistry.Clear();
            AdressColumnSetRegistry.Clear();
            m_Document = null;
        }

        #region Registrierung

        /// <summary>
        /// Koppelt die Spalte der Datenquelle mit der Ebene; eine gleiche Kopplung wird nicht
        /// doppelt eingetragen. hidden kennzeichnet vom Programm angelegte (fixierte) Kopplungen.
        /// </summary>
        public void AddRegEntry(ILTComponent dataSource, string columnName, string layerKey, bool hidden)
        {
            // A null table or an empty column name or layer key is ignored without error.
            if (dataSource == null || string.IsNullOrEmpty(columnName) || string.IsNullOrEmpty(layerKey))
                return;
            var entry = new RegistrationEntry(layerKey, dataSource.Name, columnName);
            entry.Hidden = hidden;
            entry.DataSource = dataSource;
            // Duplicates are found with Matches on table name, column and layer key. Hidden is not
            // compared, so an existing entry keeps its own Hidden flag.
            if (m_Register.Find(entry).Any())
                return;
            m_Register.Add(entry);
        }

        /// <summary>
        /// Entfernt die Kopplung der Spalte mit der Ebene. Der letzte Parameter grenzt die Suche
        /// nicht ein: sichtbare wie verborgene Einträge werden entfernt.
        /// </summary>
        public void RemoveRegEntry(ILTComponent dataSource, string columnName, string layerKey, bool hidden)
        {
            if (dataSource == null)
                return;
            // Snapshot the matches before removing so the register is not changed while being
            // enumerated.
            foreach (var entry in m_Register.Find(new RegistrationEntry(layerKey, dataSource.Name, columnName)).ToArray())
                m_Register.Remove(entry);
        }

        /// <summary>
        /// Entfernt alle Kopplungen der Datenquelle.
        /// </summary>
        public void RemoveRegEntries(ILTComponent dataSource)
        {
            if (dataSource == null)
                return;
            foreach (var entry in m_Register.FindByDataSource(dataSource).ToArray())
                m_Register.Remove(entry);
        }

        /// <summary>
        /// Entfernt unvollständige Einträge, Einträge, deren Tabelle nicht mehr im Dokument ist,
        /// und doppelte Einträge.
        /// </summary>
        public void CleanUpReg()
        {
            var seen = new List<RegistrationEntry>();
            foreach (var entry in m_Register.ToArray())
            {
                // Clearing the cached table makes the DataSource getter look it up again by name,
                // so entries whose table was renamed away or deleted are detected below.
                entry.DataSource = null;
                if (string.IsNullOrEmpty(entry.DataSourceName) || string.IsNullOrEmpty(entry.ColumnName) || string.IsNullOrEmpty(entry.LayerKey))
                {
                    m_Register.Remove(entry);
                    continue;
                }
                var ds = entry.DataSource;
                if (ds == null || ds.Deleted)
                {
                    m_Register.Remove(entry);
                    continue;
                }
                // Among duplicates the first entry in register order is kept.
                if (seen.Any(e => e.Matches(entry)))
                {
                    m_Register.Remove(entry);
                    continue;
                }
                seen.Add(entry);
            }
        }

        /// <summary>
        /// Liefert den Namen der Spalte, mit der die Datenquelle an die Ebene gekoppelt ist, oder
        /// null.
        /// </summary>
        public string GetBoundColumn(ILTComponent dataSource, string layerKey)
        {
            if (dataSource == null)
                return null;
            // With several couplings to the same layer key, the first one's column is returned;
            // none gives null.
            return m_Register.FindByDataSource(dataSource).Where(e => e.LayerKey == layerKey).Select(e => e.ColumnName).FirstOrDefault();
        }

        /// <summary>
        /// Sucht im Dokument eine Ebene mit dem Schlüssel; sichtbare Ebenen haben Vorrang.
        /// </summary>
        public WindowlessComponent FindCompatibleLayer(string layerKey)
        {
            if (string.IsNullOrEmpty(layerKey))
                return null;
            // Materialized once because the list is searched twice: first for a visible layer,
            // then for any.
            var layers = FindLayers(layerKey).ToList();
            return layers.FirstOrDefault(l => l.Visible) ?? layers.FirstOrDefault();
        }

        private IEnumerable<WindowlessComponent> FindLayers(string layerKey)
        {
            if (m_Document == null || m_Document.DataSources == null || string.IsNullOrEmpty(layerKey))
                return Enumerable.Empty<WindowlessComponent>();
            // Deleted components are skipped; the match is on the Key() value only.
            return m_Document.DataSources.OfType<WindowlessComponent>().Where(l => !l.Deleted && l.Key() == layerKey);
        }

        /// <summary>
        /// Legt einen Rücksetzpunkt an, mit dem Änderungen an den Kopplungen rückgängig gemacht
        /// werden können.
        /// </summary>
        public void AddUndoSavepoint()
        {
            // Without a document or undo manager no savepoint is made. The undo object saves the
            // state of this whole manager, not just one coupling.
            if (m_Document == null || m_Document.UndoManager == null)
                return;
            var su = new BriveVik.Undo.SerializationUndo(this);
            su.SaveUndoState();
            m_Document.UndoManager.AddUndo("", su);
        }

        #endregion

        #region Zeilenzustände

        private IEnumerable<RegistrationEntry> EntriesFor(IDataSource dataSource)
        {
            // Entries whose column no longer exists in the table are ignored. If none remain, the
            // table falls back to its private store.
            return m_Register.FindByDataSource(dataSource).Where(e => !string.IsNullOrEmpty(e.LayerKey) && dataSource.Columns[e.ColumnName] != null);
        }

        private static string PrivateStoreKey(IDataSource dataSource)
        {
            return PrivateStorePrefix + dataSource.Name;
        }

        /// <summary>
        /// Die Schlüssel (Ebenenschlüssel, Elementschlüssel), unter denen der Zustand der Zeile
        /// liegt; für ungekoppelte Tabellen die Zeile selbst.
        /// </summary>
        private List<KeyValuePair<string, object>> StoreKeysFor(IDataSource dataSource, object row)
        {
            // Example: a table coupled to layers A and B through column Id, row Id 12 →
            // [(A,12),(B,12)]; an uncoupled table T → [(prefix+T, row)]. With row null, coupled
            // tables get null keys.
            var rv = new List<KeyValuePair<string, object>>();
            foreach (var entry in EntriesFor(dataSource))
            {
                var key = row == null ? null : dataSource.Columns[entry.ColumnName][row];
                rv.Add(new KeyValuePair<string, object>(entry.LayerKey, key));
            }
            if (rv.Count == 0)
                rv.Add(new KeyValuePair<string, object>(PrivateStoreKey(dataSource), row));
            return rv;
        }

        private Dictionary<object, Dictionary<RowStateType, TriState>> GetStore(string storeKey, bool create)
        {
            Dictionary<object, Dictionary<RowStateType, TriState>> store;
            // With create false a missing store returns null, and callers treat that as all states
            // False.
            if (!m_States.TryGetValue(storeKey, out store) && create)
            {
                // KeyComparer makes a table value 12 and a layer key "12" hit the same entry.
                store = new Dictionary<object, Dictionary<RowStateType, TriState>>(KeyComparer.Instance);
                m_States[storeKey] = store;
            }
            return store;
        }

        private TriState ReadState(string storeKey, object key, RowStateType type)
        {
            // Null and DBNull keys never carry a state; they always read False.
            if (key == null || key is DBNull)
                return TriState.False;
            var store = GetStore(storeKey, false);
            Dictionary<RowStateType, TriState> states;
            TriState value;
            if (store == null || !store.TryGetValue(key, out states) || !states.TryGetValue(type, out value))
                return TriState.False;
            return value;
        }

        /// <summary>
        /// Returns true only when the stored value changes. An unset state counts as False, so
        /// writing False to a fresh key returns false but still creates the entry. The key must not
        /// be null, because Dictionary rejects null keys; callers check this.
        /// </summary>
        private bool WriteState(string storeKey, object key, RowStateType type, TriState value)
        {
            var store = GetStore(storeKey, true);
            Dictionary<RowStateType, TriState> states;
            if (!store.TryGetValue(key, out states))
            {
                states = new Dictionary<RowStateType, TriState>();
                store[key] = states;
            }
            TriState old;
            if (!states.TryGetValue(type, out old))
                old = TriState.False;
            states[type] = value;
            return old != value;
        }

        /// <summary>
        /// Liefert den Zustand der Zeile. Ist die Tabelle mit mehreren Ebenen gekoppelt, gilt der
        /// erste gesetzte Zustand.
        /// </summary>
        public RowStateValue GetRowState(IDataSource dataSource, object row, RowStateType state)
        {
            // A null table reads False. For several couplings the first non-False value wins, so
            // Indeterminate counts as set.
            if (dataSource == null)
                return RowStateValue.False(state);
            foreach (var sk in StoreKeysFor(dataSource, row))
            {
                var value = ReadState(sk.Key, sk.Value, state);
                if (value != TriState.False)
                    return new RowStateValue(state, value);
            }
            return RowStateValue.False(state);
        }

        public void SetRowState(IDataSource dataSource, object row, RowStateValue value)
        {
            if (dataSource == null || value == null)
                return;
            // Begin and End are markers, not states: they only change the nesting depth. An End at
            // depth zero is ignored, and reaching zero fires the queued notifications.
            if (value.Type == RowStateType.Begin)
            {
                m_UpdateCount++;
                return;
            }
            if (value.Type == RowStateType.End)
            {
                if (m_UpdateCount > 0 && --m_UpdateCount == 0)
                    FirePendingNotifications();
                return;
            }

            foreach (var sk in StoreKeysFor(dataSource, row))
            {
                // A private store holds rows of only this table; layer stores are shared through
                // the layer key.
                bool isLayer = !sk.Key.StartsWith(PrivateStorePrefix, StringComparison.Ordinal);
                // Replace nimmt den Zustand zuerst allen anderen Elementen weg.
                if (value.Mode == RowStateMode.Replace)
                {
                    var store = GetStore(sk.Key, false);
                    if (store != null)
                    {
                        // Keys are copied first because WriteState may add to the store while it
                        // is iterated. With row null, every key in the store is cleared, so
                        // Replace with a null row means clear all. Only values that actually
                        // change are pushed to the layers.
                        foreach (var other in store.Keys.ToArray())
                        {
                            if (row != null && KeyComparer.Instance.Equals(other, sk.Value))
                                continue;
                            if (WriteState(sk.Key, other, value.Type, TriState.False) && isLayer)
                                ApplyToLayers(sk.Key, other, value.Type, TriState.False);
                        }
                    }
                }
                // A null row or a null or DBNull key writes nothing, so only the Replace clearing
                // above takes effect.
                if (row != null && sk.Value != null && !(sk.Value is DBNull))
                {
                    var newState = value.State;
                    // XOR gives True when exactly one of "currently True" and "requested True"
                    // holds. Current True with True requested gives False (toggle); current False
                    // with True gives True; a False request keeps True as True and turns
                    // Indeterminate into False.
                    if (value.Mode == RowStateMode.XOR)
                        newState = (ReadState(sk.Key, sk.Value, value.Type) == TriState.True) != (value.State == TriState.True) ? TriState.True : TriState.False;
                    if (WriteState(sk.Key, sk.Value, value.Type, newState) && isLayer)
                        ApplyToLayers(sk.Key, sk.Value, value.Type, newState);
                }
                // A layer-key change notifies every table coupled to that key; a private change
                // notifies only this table.
                if (isLayer)
                    NotifyLayerKey(sk.Key);
                else
                    Notify(dataSource as DataSourceBase);
            }
            // Outside a Begin/End batch, notifications fire at once; inside, they wait for the
            // final End.
            if (m_UpdateCount == 0)
                FirePendingNotifications();
        }

        /// <summary>
        /// Reads a layer store directly by element key, without going through any table or
        /// registration.
        /// </summary>
        public TriState GetSelectionStateDirect(string layerKey, object key)
        {
            return ReadState(layerKey, key, RowStateType.Select);
        }

        public TriState GetHighlightStateDirect(string layerKey, object key)
        {
            return ReadState(layerKey, key, RowStateType.Highlight);
        }

        /// <summary>
        /// Zoomt die Karte auf die Elemente, deren Zeilen in der Tabelle markiert sind.
        /// </summary>
        public void ZoomToMark(IDataSource dataSource)
        {
            if (dataSource == null)
                return;
            // Only the first coupled layer that has selected elements is zoomed, because the loop
            // returns after the first zoom.
            foreach (var entry in EntriesFor(dataSource))
            {
                var layer = FindCompatibleLayer(entry.LayerKey) as GeographicLayer;
                // Layers that are not GeographicLayer or lack an area, logical layer or element
                // list are skipped.
                if (layer == null || layer.GeographicArea == null || layer.LogicalLayer == null || layer.LogicalLayer.Elements == null)
                    continue;
                var store = GetStore(entry.LayerKey, false);
                if (store == null)
                    continue;
                RectangleF rect = RectangleF.Empty;
                bool found = false;
                foreach (var kv in store)
                {
                    TriState ts;
                    if (!kv.Value.TryGetValue(RowStateType.Select, out ts) || ts != TriState.True)
                        continue;
                    // Selected keys with no element in the layer are skipped.
                    var element = layer.LogicalLayer.Elements[kv.Key];
                    if (element == null)
                        continue;
                    // The first found element starts the rectangle, and each further one widens it
                    // to the union of the placements.
                    rect = found ? RectangleF.Union(rect, element.ParentPlacement) : element.ParentPlacement;
                    found = true;
                }
                if (!found)
                    continue;
                BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.InseldarstellungHelper.ZoomToMaskBounds(layer.GeographicArea, rect);
                return;
            }
        }

        /// <summary>
        /// Überträgt Markierung und Hervorhebung auf die Elemente der Ebenen mit dem Schlüssel.
        /// </summary>
        private void ApplyToLayers(string layerKey, object key, RowStateType type, TriState state)
        {
            // Only Select and Highlight are shown on elements; all other state types stay in the
            // stores.
            if (m_ApplyingToLayers || (type != RowStateType.Select && type != RowStateType.Highlight))
                return;
            m_ApplyingToLayers = true;
            try
            {
                bool on = state == TriState.True;
                foreach (var layer in FindLayers(layerKey))
                {
                    // Layers that expose element infos are handled only through them and skip the
                    // virtual-child path.
                    var provider = layer as IElementInfoProvider;
                    if (provider != null && provider.ElementInfos != null)
                    {
                        var info = provider.ElementInfos[key];
                        if (type == RowStateType.Highlight)
                            info.Highlighted(on, true);
                        else if (on)
                            info.Select(true);
                        else
                            info.UnSelect();
                        continue;
                    }
                    var gl = layer as GeographicLayer;
                    // Otherwise the layer must be a GeographicLayer that has a virtual child for
                    // the key.
                    if (gl == null || !gl.ContainsVChild(key))
                        continue;
                    // Nicht erzeugte Elemente brauchen zum Zurücksetzen nicht erzeugt zu werden.
                    if (!on && !gl.IsVChildGenerated(key))
                        continue;
                    var child = gl.GetVChild(key);
                    if (child == null)
                        continue;
                    if (type == RowStateType.Highlight)
                    {
                        child.Highlight(on, true);
                        continue;
                    }
                    // Elemente werden in der Ebene markiert, die Markierungsziel ist (wie beim
                    // Markieren nach Liste); die erste Ebene mit dem Schlüssel wird es.
                    var host = gl.Control;
                    // The target changes only when selecting, a host exists, the target is not
                    // locked, and the current target is not already a layer with this key.
                    if (on && host != null && !host.LockSelectionTarget && !(host.SelectionTarget is GeographicLayer target && target.Key() == layerKey))
                        host.SelectionTarget = gl;
                    // Select and UnSelect run inside BeginInit/EndInit; finally ensures EndInit
                    // runs even if the change throws.
                    child.BeginInit();
                    try
                    {
                        if (on)
                            child.Select(true);
                        else
                            child.UnSelect();
                    }
                    finally
                    {
                        child.EndInit();
                    }
                }
            }
            finally
            {
                // Reset in finally so an exception cannot leave ApplyToLayers permanently
                // disabled.
                m_ApplyingToLayers = false;
            }
        }

        private void NotifyLayerKey(string layerKey)
        {
            // Entries whose table cannot be resolved give null, which Notify skips.
            foreach (var entry in m_Register.FindByKey(layerKey))
                Notify(entry.DataSource?.ToDataSource() as DataSourceBase);
        }

        private void Notify(DataSourceBase dataSource)
        {
            if (dataSource != null)
                m_PendingNotifications.Add(dataSource);
        }

        private void FirePendingNotifications()
        {
            // Copy and clear before firing, so handlers that change states again queue into a
            // fresh set instead of the one being iterated.
            var pending = m_PendingNotifications.ToArray();
            m_PendingNotifications.Clear();
            foreach (var ds in pending)
                ds.FireExtendedListChanged(new RowStateExtendedListChangedEventArgs(RowStateChangedType.SelectionChanged, -1));
        }

        /// <summary>
        /// Vergleicht Schlüssel nach ihrem Text, damit z.B. die Zahl 12 aus einer Tabelle und der
        /// Text "12" einer Ebene als gleich gelten; andere Objekte (Zeilen) nach Equals.
        /// </summary>
        private class KeyComparer : IEqualityComparer<object>
        {
            public static readonly KeyComparer Instance = new KeyComparer();

            /// <summary>
            /// IConvertible values such as numbers, strings and dates become invariant-culture
            /// text, so 12.5 gives "12.5" in any culture. Row objects stay as they are.
            /// </summary>
            private static object Normalize(object o)
            {
                if (o is IConvertible)
                    return Convert.ToString(o, CultureInfo.InvariantCulture);
                return o;
            }

            public new bool Equals(object x, object y)
            {
                return object.Equals(Normalize(x), Normalize(y));
            }

            public int GetHashCode(object obj)
            {
                var n = Normalize(obj);
                // Hashes use the same normalization as Equals, so keys that are equal also hash
                // equally; null hashes to 0.
                return n == null ? 0 : n.GetHashCode();
            }
        }

        #endregion

        #region Xml

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            var rh = new LTXmlReaderHelper(reader);
            // All three collections are cleared first, so any element missing from the XML leaves
            // an empty collection. Row states are not read.
            m_Register.Clear();
            LatLonColumnSetRegistry.Clear();
            AdressColumnSetRegistry.Clear();
            // The handler names equal the element names written by WriteXml.
            rh.AddCustomHandler(nameof(Register), ((IXmlSerializable)m_Register).ReadXml);
            rh.AddCustomHandler(nameof(LatLonColumnSetRegistry), ((IXmlSerializable)LatLonColumnSetRegistry).ReadXml);
            rh.AddCustomHandler(nameof(AdressColumnSetRegistry), ((IXmlSerializable)AdressColumnSetRegistry).ReadXml);
            rh.ReadElements();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            var wh = new LTXmlWriterHelper(writer);
            // Each collection is written under its property name, without a type attribute, which
            // is what ReadXml expects.
            wh.Write(nameof(Register), m_Register, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
            wh.Write(nameof(LatLonColumnSetRegistry), LatLonColumnSetRegistry, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
            wh.Write(nameof(AdressColumnSetRegistry), AdressColumnSetRegistry, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
        }

        #endregion

        #region RegistrationCollection

        /// <summary>
        /// Die Kopplungen des Dokuments.
        /// </summary>
        public class RegistrationCollection : IEnumerable<RegistrationEntry>, IXmlSerializable
        {
            private readonly RowStateManager m_Owner;
            /// <summary>
            /// Entries in insertion order; no two are kept apart by this list itself, since
            /// duplicate checks happen in AddRegEntry and CleanUpReg.
            /// </summary>
            private Common.Serialization.SerializableList<RegistrationEntry> m_Entries = new Common.Serialization.SerializableList<RegistrationEntry>();

            internal RegistrationCollection(RowStateManager owner)
            {
                m_Owner = owner;
            }

            public int Count => m_Entries.Count;

            public void Add(RegistrationEntry entry)
            {
                // A null entry is ignored. Setting Document lets the entry resolve its table by
                // name.
                if (entry == null)
                    return;
                entry.Document = m_Owner.Document;
                m_Entries.Add(entry);
            }

            public bool Remove(RegistrationEntry entry) => m_Entries.Remove(entry);

            public void Clear() => m_Entries.Clear();

            /// <summary>
            /// Einträge mit gleicher Tabelle, Spalte und Ebene.
            /// </summary>
            public IEnumerable<RegistrationEntry> Find(RegistrationEntry entry) => m_Entries.Where(e => e.Matches(entry)).ToList();

            /// <summary>
            /// Each Find method returns a list copy, so callers may change the register afterwards.
            /// </summary>
            public IEnumerable<RegistrationEntry> FindByKey(string layerKey) => m_Entries.Where(e => e.LayerKey == layerKey).ToList();

            public IEnumerable<RegistrationEntry> FindByDataSource(ILTComponent dataSource)
            {
                if (dataSource == null)
                    return Enumerable.Empty<RegistrationEntry>();
                // Entries match the table by name, not by object, so a renamed table loses its
                // couplings until the names agree again.
                return m_Entries.Where(e => e.DataSourceName == dataSource.Name).ToList();
            }

            /// <summary>
            /// Merkt sich zu jedem Eintrag den Namen der Ebene, damit der Ebenenschlüssel nach dem
            /// Laden wiedergefunden wird.
            /// </summary>
            public void UpdateReferenceLayers(EMDocument doc)
            {
                // An entry whose layer cannot be found keeps its earlier ReferenceLayerName.
                foreach (var entry in m_Entries)
                {
                    entry.Document = doc;
                    var layer = m_Owner.FindCompatibleLayer(entry.LayerKey);
                    if (layer != null)
                        entry.ReferenceLayerName = layer.Name;
                }
            }

            /// <summary>
            /// Setzt nach dem Laden die Ebenenschlüssel aus den gemerkten Ebenen.
            /// </summary>
            public void UpdateKeysFromReferenceLayers(EMDocument doc)
            {
                foreach (var entry in m_Entries)
                {
                    // The cached table is cleared so it is looked up again in the loaded document.
                    entry.Document = doc;
                    entry.DataSource = null;
                    if (string.IsNullOrEmpty(entry.ReferenceLayerName) || doc == null)
                        continue;
                    // Ein Schlüssel, zu dem es eine Ebene gibt, bleibt.
                    if (m_Owner.FindCompatibleLayer(entry.LayerKey) != null)
                        continue;
                    // Example: an entry with key K1 was saved with layer "Streets". After loading,
                    // no layer has K1 but "Streets" has K9, so the entry's key becomes K9. An
                    // empty key is not taken over.
                    var layer = doc.FindNamedObject(entry.ReferenceLayerName);
                    var key = layer?.Key();
                    if (!string.IsNullOrEmpty(key))
                        entry.LayerKey = key;
                }
            }

            public IEnumerator<RegistrationEntry> GetEnumerator() => m_Entries.GetEnumerator();

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

            public System.Xml.Schema.XmlSchema GetSchema()
            {
                return null;
            }

            public void ReadXml(System.Xml.XmlReader reader)
            {
                var rh = new LTXmlReaderHelper(reader);
                m_Entries.Clear();
                rh.AddCustomHandler("Entries", ((IXmlSerializable)m_Entries).ReadXml);
                rh.ReadElements();
                // Entries read from XML have no Document yet, so it is assigned after reading.
                foreach (var entry in m_Entries)
                    entry.Document = m_Owner.Document;
            }

            public void WriteXml(System.Xml.XmlWriter writer)
            {
                var wh = new LTXmlWriterHelper(writer);
                wh.Write("Entries", m_Entries, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
            }
        }

        #endregion

        #region RegistrationEntry

        /// <summary>
        /// Eine Kopplung: die Spalte ColumnName der Tabelle DataSourceName enthält die Schlüssel
        /// der Elemente der Ebene LayerKey.
        /// </summary>
        public class RegistrationEntry : IXmlSerializable
        {
            /// <summary>
            /// Cached table; the DataSource getter checks it against DataSourceName before reuse.
            /// </summary>
            private ILTComponent m_DataSource;

            public RegistrationEntry()
            {
            }

            public RegistrationEntry(string layerKey, string dataSourceName, string columnName)
            {
                LayerKey = layerKey;
                DataSourceName = dataSourceName;
                ColumnName = columnName;
            }

            public string LayerKey { get; set; }

            public string DataSourceName { get; set; }

            public string ColumnName { get; set; }

            /// <summary>
            /// Set by AddRegEntry. Matches ignores it.
            /// </summary>
            public bool Hidden { get; set; }

            public string Description { get; set; }

            /// <summary>
            /// Name der Ebene mit dem Schlüssel LayerKey beim letzten Speichern.
            /// </summary>
            public string ReferenceLayerName { get; set; }

            internal EMDocument Document { get; set; }

            /// <summary>
            /// Die Tabelle; ohne gesetzten Wert wird sie über DataSourceName im Dokument gesucht.
            /// </summary>
            public ILTComponent DataSource
            {
                get
                {
                    // The cached table is reused only while it is not deleted and its name still
                    // equals DataSourceName. Otherwise it is looked up again and the result is
                    // cached, even if it is null.
                    if (m_DataSource != null && !m_DataSource.Deleted && m_DataSource.Name == DataSourceName)
                        return m_DataSource;
                    if (Document == null || string.IsNullOrEmpty(DataSourceName))
                        return null;
                    m_DataSource = Document.FindNamedObject(DataSourceName);
                    return m_DataSource;
                }
                set { m_DataSource = value; }
            }

            /// <summary>
            /// The cache is not reset here; a new DataSourceName still forces a fresh lookup
            /// because the getter compares names.
            /// </summary>
            public void ReplaceSettings(string layerKey, string dataSourceName, string columnName)
            {
                LayerKey = layerKey;
                DataSourceName = dataSourceName;
                ColumnName = columnName;
            }

            internal bool Matches(RegistrationEntry other)
            {
                // Ordinal equality of table name, column and layer key only; Hidden, Description
                // and ReferenceLayerName do not count.
                return other != null && other.DataSourceName == DataSourceName && other.ColumnName == ColumnName && other.LayerKey == LayerKey;
            }

            public System.Xml.Schema.XmlSchema GetSchema()
            {
                return null;
            }

            public void ReadXml(System.Xml.XmlReader reader)
            {
                var rh = new LTXmlReaderHelper(reader);
                // Each attribute is read with the current value as the fallback.
                LayerKey = rh.GetAttribute(nameof(LayerKey), LayerKey);
                DataSourceName = rh.GetAttribute(nameof(DataSourceName), DataSourceName);
                ColumnName = rh.GetAttribute(nameof(ColumnName), ColumnName);
                Hidden = rh.GetAttribute(nameof(Hidden), Hidden);
                Description = rh.GetAttribute(nameof(Description), Description);
                ReferenceLayerName = rh.GetAttribute(nameof(ReferenceLayerName), ReferenceLayerName);
                rh.ReadElements();
            }

            public void WriteXml(System.Xml.XmlWriter writer)
            {
                var wh = new LTXmlWriterHelper(writer);
                wh.WriteAttributeString(nameof(LayerKey), LayerKey);
                wh.WriteAttributeString(nameof(DataSourceName), DataSourceName);
                wh.WriteAttributeString(nameof(ColumnName), ColumnName);
                // Hidden is always written, as lowercase true or false. A null Description or
                // ReferenceLayerName is left out, so reading keeps the fallback value.
                wh.WriteAttributeString(nameof(Hidden), Hidden ? "true" : "false");
                if (Description != null)
                    wh.WriteAttributeString(nameof(Description), Description);
                if (ReferenceLayerName != null)
                    wh.WriteAttributeString(nameof(ReferenceLayerName), ReferenceLayerName);
            }
        }

        #endregion
    }
}
