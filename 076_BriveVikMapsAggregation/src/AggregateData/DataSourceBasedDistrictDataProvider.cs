/*
 * Keeps district metadata in a DataSource table with one row per district and serves it through
 * IDistrictDataProvider. Configured column names are resolved lazily to PropertyDescriptors, which
 * are cached and dropped whenever the table, a column name or the table's schema changes. Changes
 * made through this class check CanModify, raise a cancellable "-ing" event, write the table while
 * m_nInternalChange is raised, and then raise the "-ed" event. Edits made directly in the table
 * arrive through ExtendedListChanged and are turned into the same events, and the counter keeps
 * the class's own writes from being reported twice. BeginInit/EndInit batch table updates and
 * defer committing removals, and the location subclass adds coordinate columns under the
 * LocationPosition category.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Conversion;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Graphics;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Drawing;

namespace BriveVik.Maps.Aggregation.AggregateData
{
    /// <summary>
    /// Distriktdatenspeicher in einer DataSource: eine Zeile je Distrikt mit Schlüssel-, Namens-,
    /// Füllungs- (HTML-Farbe), Gewichts- und Sperrspalte (ushort). Änderungen über diese Klasse
    /// feuern je ein Ereignis davor (abbrechbar) und danach.
    /// </summary>
    [Serializable]
    public class DataSourceBasedDistrictDataProvider : LTComponent, IDistrictDataProvider, IKeySchema, ISupportInitialize, INotifyPropertyChanged
    {
        #region Attribute

        private DataSource m_dataSource;
        private string m_keyColumn;
        private string m_nameColumn;
        private string m_fillColumn;
        private string m_weightColumn;
        private string m_lockStatesColumn;
        /// <summary>
        /// These are cached descriptors for the configured columns. Null means either not resolved
        /// yet or the column is absent, and GetPropertyDescriptor refills them on the next access.
        /// </summary>
        private PropertyDescriptor m_pdKey;
        private PropertyDescriptor m_pdName;
        private PropertyDescriptor m_pdFill;
        private PropertyDescriptor m_pdWeight;
        private PropertyDescriptor m_pdLockStates;
        private IKeySchema m_keySchema;
        /// <summary>
        /// AddDistrictData, RemoveDistrict, ChangeDistrictKey and SetValue clear this first and set
        /// it whenever they return false.
        /// </summary>
        private string m_lastErrorReason;
        /// <summary>
        /// This is the nesting depth of BeginInit/EndInit. While it is above zero, RemoveDistrict
        /// leaves removals uncommitted, and EndInit commits them when the depth falls back to zero.
        /// </summary>
        private int m_nInit;
        /// <summary>
        /// This is above zero while the provider writes to the table itself; the
        /// ExtendedListChanged handler then ignores the table's notifications, because the provider
        /// raises its own district events.
        /// </summary>
        private int m_nInternalChange;
        /// <summary>
        /// This holds Ready as last reported, so ReadyStateChanged fires only on a transition. It
        /// starts false, so the first check that finds the provider ready fires the event.
        /// </summary>
        private bool m_bLastReady;

        #endregion

        #region Ereignisse

        /// <summary>
        /// Each pair is raised before a change, where it can be cancelled through the args, and
        /// after it; this holds whether the change comes through this class or directly from the
        /// table.
        /// </summary>
        public event DistrictAddedEventHandler DistrictAdding, DistrictAdded;
        public event DistrictKeyChangeEventHandler DistrictKeyChanging, DistrictKeyChanged;
        public event DistrictDeletionEventHandler DistrictDeleting, DistrictDeleted;
        public event MetadataChangedEventHandler MetadataChanging, MetadataChanged;
        public event EventHandler ReadyStateChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Konstruktion

        public DataSourceBasedDistrictDataProvider()
        {
        }

        public override void Dispose()
        {
            // Handlers are dropped before the DataSource setter runs, so detaching the table
            // reaches no outside PropertyChanged or ReadyStateChanged listener.
            DistrictAdding = DistrictAdded = null;
            DistrictKeyChanging = DistrictKeyChanged = null;
            DistrictDeleting = DistrictDeleted = null;
            MetadataChanging = MetadataChanged = null;
            ReadyStateChanged = null;
            PropertyChanged = null;
            DataSource = null;
            base.Dispose();
        }

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Tabelle mit einer Zeile je Distrikt.
        /// </summary>
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set
            {
                if (ReferenceEquals(m_dataSource, value))
                    return;
                var old = m_dataSource;
                // Detaching must happen while m_dataSource still refers to the old table;
                // otherwise its handlers would stay subscribed and keep calling into this
                // provider.
                DetachDataSource();
                m_dataSource = value;
                // Cached descriptors belong to the old table's columns, so they are dropped and
                // resolved lazily against the new table.
                ResetDescriptors();
                AttachDataSource();
                OnPropertyChanged("DataSource", old, value);
                // Ready depends on the table, so switching from or to a null or unloaded table can
                // fire ReadyStateChanged.
                CheckReadyStateChanged();
            }
        }

        public string KeyColumnName
        {
            get { return m_keyColumn; }
            set { SetColumnName(ref m_keyColumn, value, "KeyColumnName"); }
        }

        public string NameColumnName
        {
            get { return m_nameColumn; }
            set { SetColumnName(ref m_nameColumn, value, "NameColumnName"); }
        }

        public string FillColumnName
        {
            get { return m_fillColumn; }
            set { SetColumnName(ref m_fillColumn, value, "FillColumnName"); }
        }

        public string WeightColumnName
        {
            get { return m_weightColumn; }
            set { SetColumnName(ref m_weightColumn, value, "WeightColumnName"); }
        }

        public string LockStatesColumnName
        {
            get { return m_lockStatesColumn; }
            set { SetColumnName(ref m_lockStatesColumn, value, "LockStatesColumnName"); }
        }

        /// <summary>
        /// true: der Schlüssel DBNull gilt immer als vorhanden (Sammeldistrikt der nicht zugeordneten Elemente).
        /// </summary>
        public bool SimulateDBNullExistsAlways { get; set; }

        /// <summary>
        /// Schlüsselformat, an das neue und geänderte Schlüssel angepasst werden (null: keines).
        /// </summary>
        public IKeySchema KeySchema
        {
            get { return m_keySchema; }
            set
            {
                if (ReferenceEquals(m_keySchema, value))
                    return;
                var old = m_keySchema;
                m_keySchema = value;
                OnPropertyChanged("KeySchema", old, value);
            }
        }

        /// <summary>
        /// Each descriptor is resolved on first access and then cached. It is null when no table is
        /// set, when the name is empty, or when the table lacks the column.
        /// </summary>
        public PropertyDescriptor KeyColumnDescriptor
        {
            get { return GetPropertyDescriptor(m_keyColumn, ref m_pdKey); }
        }

        public PropertyDescriptor NameColumnDescriptor
        {
            get { return GetPropertyDescriptor(m_nameColumn, ref m_pdName); }
        }

        public PropertyDescriptor FillColumnDescriptor
        {
            get { return GetPropertyDescriptor(m_fillColumn, ref m_pdFill); }
        }

        public PropertyDescriptor WeightColumnDescriptor
        {
            get { return GetPropertyDescriptor(m_weightColumn, ref m_pdWeight); }
        }

        public PropertyDescriptor LockStatesColumnDescriptor
        {
            get { return GetPropertyDescriptor(m_lockStatesColumn, ref m_pdLockStates); }
        }

        /// <summary>
        /// true, wenn die Tabelle Daten liefert und die Schlüsselspalte existiert.
        /// </summary>
        public bool Ready
        {
            get
            {
                // A deleted table, a table that cannot deliver data, or a missing key column makes
                // the provider not ready. Lookups then find nothing and CanModify refuses every
                // category.
                return m_dataSource != null && !m_dataSource.Deleted && m_dataSource.CanGetData
                    && KeyColumnDescriptor != null;
            }
        }

        public string GetLastErrorReason
        {
            get { return m_lastErrorReason; }
        }

        /// <summary>
        /// Der Null-Distrikt (DBNull), dann die Schlüssel aller Zeilen in Tabellenreihenfolge (ohne leere Schlüssel).
        /// </summary>
        public IEnumerable StoredKeys
        {
            get
            {
                // The iterator is lazy, so Ready is evaluated when enumeration starts. If the
                // provider is not ready, the sequence is empty and does not even contain the
                // DBNull entry.
                PropertyDescriptor pd = Ready ? KeyColumnDescriptor : null;
                if (pd == null)
                    yield break;
                // DBNull always comes first as the catch-all key, regardless of
                // SimulateDBNullExistsAlways.
                yield return DBNull.Value;
                // The rows are copied first, so the table's own enumerator has finished before the
                // first key is yielded.
                var rows = new List<object>();
                foreach (object row in m_dataSource.Rows)
                    rows.Add(row);
                foreach (object row in rows)
                {
                    // Keys are yielded as stored, in the column's type, and rows whose key is null
                    // or DBNull are skipped.
                    object key = pd.GetValue(row);
                    if (key == null || key is DBNull)
                        continue;
                    yield return key;
                }
            }
        }

        #endregion

        #region Spalten

        /// <summary>
        /// Any rename drops all cached descriptors, not only the renamed one, and then re-checks
        /// Ready, which depends on the key column. Setting an equal name, including null over null,
        /// does nothing.
        /// </summary>
        private void SetColumnName(ref string field, string value, string propertyName)
        {
            if (field == value)
                return;
            string old = field;
            field = value;
            ResetDescriptors();
            OnPropertyChanged(propertyName, old, value);
            CheckReadyStateChanged();
        }

        private void ResetDescriptors()
        {
            // The OnResetDescriptors hook lets subclasses clear their own caches at the same
            // moment.
            m_pdKey = m_pdName = m_pdFill = m_pdWeight = m_pdLockStates = null;
            OnResetDescriptors();
        }

        protected virtual void OnResetDescriptors()
        {
        }

        /// <summary>
        /// A cached descriptor is reused only while it is a ColumnPropertyDescriptor whose column
        /// still belongs to a table. A descriptor of any other kind is looked up again by name on
        /// every call.
        /// </summary>
        protected PropertyDescriptor GetPropertyDescriptor(string columnName, ref PropertyDescriptor pd)
        {
            if (pd != null)
            {
                ColumnPropertyDescriptor cpd = pd as ColumnPropertyDescriptor;
                if (cpd != null && cpd.Column != null && cpd.Column.DataSource != null)
                    return pd;
            }
            if (m_dataSource == null || string.IsNullOrEmpty(columnName) || !m_dataSource.Columns.Contains(columnName))
            {
                // Null is also written back to the cache, so the field always reflects the latest
                // lookup.
                pd = null;
                return null;
            }
            pd = m_dataSource.Columns[columnName].PropertyDescriptor;
            return pd;
        }

        #endregion

        #region Zeilenzugriff

        /// <summary>
        /// Schlüssel in den Typ der Schlüsselspalte wandeln (null, wenn das nicht geht).
        /// </summary>
        protected object ToColumnKey(object key)
        {
            // A null key passes through as null, and without a key column the key is returned
            // unconverted.
            PropertyDescriptor pd = KeyColumnDescriptor;
            if (key == null || pd == null)
                return key;
            // DBNull and the empty string both map to the catch-all DBNull key. Any other key is
            // converted to the column type and becomes null when that fails.
            if (key is DBNull || object.Equals(key, string.Empty))
                return DBNull.Value;
            return LTConvert.ChangeTypeOrReturnNull(key, pd.PropertyType);
        }

        /// <summary>
        /// Zeilenindex zum Schlüssel, -1 wenn nicht vorhanden.
        /// </summary>
        protected internal int FindRowIndex(object key)
        {
            // DBNull and unconvertible keys never find a row. The catch-all district therefore
            // exists only through SimulateDBNullExistsAlways in GetDistrictData.
            if (!Ready || key == null)
                return -1;
            object k = ToColumnKey(key);
            if (k == null || k is DBNull)
                return -1;
            // Matching is left to the table's Find with an LTKeyComparerIndex, which is why
            // GetDistrictData reads the stored key back from the found row.
            return m_dataSource.Find(KeyColumnDescriptor, typeof(LTKeyComparerIndex), k);
        }

        public bool ContainsKey(object key)
        {
            // This is false for DBNull even when SimulateDBNullExistsAlways is set.
            return FindRowIndex(key) >= 0;
        }

        /// <summary>
        /// This commits removals that RemoveDistrict left pending inside a BeginInit/EndInit
        /// bracket.
        /// </summary>
        public void CommitRemove()
        {
            if (m_dataSource != null)
                m_dataSource.CommitRemove();
        }

        protected internal object FindRow(object key)
        {
            int ix = FindRowIndex(key);
            // A non-negative index requires Ready, so m_dataSource is set at this point.
            return ix < 0 ? null : m_dataSource[ix];
        }

        /// <summary>
        /// A missing column, an unknown key (including DBNull) and an empty cell all give null.
        /// Callers cannot tell these cases apart and fall back to their defaults.
        /// </summary>
        internal object GetValue(object key, PropertyDescriptor pd)
        {
            if (pd == null)
                return null;
            object row = FindRow(key);
            if (row == null)
                return null;
            object v = pd.GetValue(row);
            return v is DBNull ? null : v;
        }

        /// <summary>
        /// Schreibt einen Metadatenwert mit MetadataChanging/-Changed. false, wenn abgelehnt.
        /// </summary>
        internal bool SetValue(object key, DistrictMetadataCategories category, PropertyDescriptor pd, object oldValue, object newValue, object columnValue)
        {
            // The checks on column, category and row all run before MetadataChanging, so a handler
            // is asked only about a change that can be written.
            m_lastErrorReason = null;
            if (pd == null || pd.IsReadOnly || !CanModify(category))
            {
                m_lastErrorReason = "Der Wert kann nicht geändert werden.";
                return false;
            }
            object row = FindRow(key);
            if (row == null)
            {
                m_lastErrorReason = string.Format("Distrikt {0} nicht gefunden.", key);
                return false;
            }
            // MetadataChanging and MetadataChanged receive the same args object.
            var args = new MetadataChangedEventArgs(key, category, oldValue, newValue);
            MetadataChanging?.Invoke(this, args);
            if (args.Cancel)
            {
                m_lastErrorReason = args.ReasonForCancellation;
                return false;
            }
            // The counter keeps the table's own notification from raising MetadataChanging/Changed
            // a second time. Try/finally keeps it balanced if the write throws, and in that case
            // no Changed event follows.
            m_nInternalChange++;
            try
            {
                // A null column value, such as a null Name or a failed type conversion, is stored
                // as DBNull.
                pd.SetValue(row, columnValue ?? DBNull.Value);
            }
            finally
            {
                m_nInternalChange--;
            }
            MetadataChanged?.Invoke(this, args);
            return true;
        }

        internal static string FillToColumnValue(Brush fill)
        {
            if (fill == null)
                return null;
            // A non-solid brush is reduced to one representative colour, so it reads back from the
            // column as a SolidBrush.
            SolidBrush sb = fill as SolidBrush;
            Color c = sb != null ? sb.Color : CommonBrush.GetRepresentativeColor(fill);
            return ColorTranslator.ToHtml(c);
        }

        internal static Brush ColumnValueToFill(object value)
        {
            // Only string cells are parsed. A non-string value, empty text or text ColorTranslator
            // rejects gives null rather than an exception, and surrounding blanks are trimmed
            // before parsing.
            string s = value as string;
            if (string.IsNullOrEmpty(s))
                return null;
            try
            {
                return new SolidBrush(ColorTranslator.FromHtml(s.Trim()));
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static float ColumnValueToWeight(object value)
        {
            // Empty or non-numeric cells read as 1.0, the same default AutoDistrictProperties
            // uses. Parsing uses the invariant culture, so the text "2.5" is 2.5 in every locale.
            if (value == null || value is DBNull)
                return 1.0f;
            try
            {
                return Convert.ToSingle(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return 1.0f;
            }
        }

        internal static DistrictLockStates ColumnValueToLockState(object value)
        {
            // Empty or unconvertible cells, and numbers outside 0..65535 (Convert.ToUInt16 throws
            // on overflow), read as NewAllowAll().
            if (value == null || value is DBNull)
                return DistrictLockStates.NewAllowAll();
            try
            {
                return (DistrictLockStates)Convert.ToUInt16(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return DistrictLockStates.NewAllowAll();
            }
        }

        #endregion

        #region IDistrictDataProvider

        public IDistrictData GetDistrictData(object key)
        {
            // A null key gives null. DBNull gives a catch-all view only when
            // SimulateDBNullExistsAlways is set, and that view's setters throw. Any other key
            // needs a matching row.
            if (key == null)
                return null;
            if (key is DBNull)
                return SimulateDBNullExistsAlways ? CreateDistrictData(DBNull.Value, DBNull.Value) : null;
            int ix = FindRowIndex(key);
            if (ix < 0)
                return null;
            // DBStoredKey takes the stored form for later lookups, while Key keeps what the caller
            // passed.
            object stored = KeyColumnDescriptor.GetValue(m_dataSource[ix]);
            return CreateDistrictData(key, stored);
        }

        /// <summary>
        /// This is the factory for row views; the location provider overrides it so that its
        /// districts also expose Position.
        /// </summary>
        protected virtual DataSourceBasedDistrictData CreateDistrictData(object key, object dbStoredKey)
        {
            return new DataSourceBasedDistrictData(this, key, dbStoredKey);
        }

        public bool AddDistrictData(IDistrictData dd)
        {
            m_lastErrorReason = null;
            if (dd == null)
                throw new ArgumentNullException("dd");
            // Adding needs the Key category, which CanModify grants only when the table allows new
            // and removed rows and the key column is writable.
            if (!CanModify(DistrictMetadataCategories.Key))
            {
                m_lastErrorReason = "Die Distriktdaten können nicht geändert werden.";
                return false;
            }

            // A missing key comes from NextFreeKey. The key is then adapted to KeySchema and
            // converted to the column type, and DBNull, an empty string or an unconvertible key is
            // rejected.
            object key = dd.Key ?? NextFreeKey();
            key = AdaptToSchema(key);
            object colKey = ToColumnKey(key);
            if (colKey == null || colKey is DBNull)
            {
                m_lastErrorReason = string.Format("Ungültiger Schlüssel: {0}", key);
                return false;
            }
            // The duplicate check uses the converted key.
            if (FindRowIndex(colKey) >= 0)
            {
                m_lastErrorReason = string.Format("Der Schlüssel {0} existiert bereits.", key);
                return false;
            }

            // Handlers see the converted key and the caller's data object, not the new row.
            var args = new DistrictAddedEventArgs(colKey, dd);
            DistrictAdding?.Invoke(this, args);
            if (args.Cancel)
            {
                m_lastErrorReason = args.ReasonForCancellation;
                return false;
            }

            // The counter keeps the table's add notification from raising DistrictAdded twice;
            // this method raises that event itself below.
            m_nInternalChange++;
            try
            {
                DataSourceRowBase newRow = m_dataSource.AddNew() as DataSourceRowBase;
                if (newRow == null)
                {
                    m_lastErrorReason = "Die Zeile konnte nicht angelegt werden.";
                    return false;
                }
                try
                {
                    // Column defaults are applied first, then the key, then dd's metadata, so dd
                    // overrides the defaults. EndNew commits the row, and any exception cancels
                    // the pending row and is rethrown.
                    DataSourceBase.InitWithDefaultValues(newRow);
                    KeyColumnDescriptor.SetValue(newRow, colKey);
                    WriteRow(newRow, dd);
                    ((ICancelAddNew)m_dataSource).EndNew(newRow.RowIndex);
                }
                catch
                {
                    ((ICancelAddNew)m_dataSource).CancelNew(newRow.RowIndex);
                    throw;
                }
            }
            finally
            {
                m_nInternalChange--;
            }

            // The event carries a fresh view read from the table rather than dd, so it reflects
            // the converted and defaulted values.
            DistrictAdded?.Invoke(this, new DistrictAddedEventArgs(colKey, GetDistrictData(colKey)));
            return true;
        }

        /// <summary>
        /// Überträgt die Metadaten eines neuen Distrikts in seine Zeile (leere Werte bleiben leer).
        /// </summary>
        protected virtual void WriteRow(object row, IDistrictData dd)
        {
            // A null name, fill or lock state leaves the column default in place. Weight is always
            // written, and a weight the column type cannot hold becomes DBNull. Missing or
            // read-only columns are skipped silently.
            PropertyDescriptor pd;
            if ((pd = NameColumnDescriptor) != null && !pd.IsReadOnly && dd.Name != null)
                pd.SetValue(row, dd.Name);
            if ((pd = FillColumnDescriptor) != null && !pd.IsReadOnly && dd.Fill != null)
                pd.SetValue(row, FillToColumnValue(dd.Fill));
            if ((pd = WeightColumnDescriptor) != null && !pd.IsReadOnly)
                pd.SetValue(row, LTConvert.ChangeTypeOrReturnNull(dd.Weight, pd.PropertyType) ?? DBNull.Value);
            if ((pd = LockStatesColumnDescriptor) != null && !pd.IsReadOnly && dd.LockState != null)
                pd.SetValue(row, LTConvert.ChangeTypeOrReturnNull((ushort)dd.LockState, pd.PropertyType) ?? DBNull.Value);
        }

        /// <summary>
        /// Nächster freier Schlüssel: bei Zahlen das Maximum plus eins, sonst die erste freie Nummer als Text.
        /// </summary>
        protected virtual object NextFreeKey()
        {
            // Every stored key is collected as invariant text, including DBNull as "". The largest
            // key that parses as a long raises max, which starts at 0. For example, keys 3, "7"
            // and "A" give 8, and only negative or non-numeric keys give 1.
            long max = 0;
            var used = new HashSet<string>();
            foreach (object key in StoredKeys)
            {
                string s = Convert.ToString(key, CultureInfo.InvariantCulture);
                used.Add(s);
                long n;
                if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                    max = Math.Max(max, n);
            }
            long next = max + 1;
            while (used.Contains(next.ToString(CultureInfo.InvariantCulture)))
                next++;
            // For a non-string key column the number is converted to that column's type. If the
            // conversion fails, the text form is returned, and AddDistrictData's ToColumnKey then
            // converts or rejects it.
            PropertyDescriptor pd = KeyColumnDescriptor;
            if (pd != null && pd.PropertyType != typeof(string))
            {
                object k = LTConvert.ChangeTypeOrReturnNull(next, pd.PropertyType);
                if (k != null)
                    return k;
            }
            return next.ToString(CultureInfo.InvariantCulture);
        }

        public bool RemoveDistrict(object key)
        {
            m_lastErrorReason = null;
            // Removing needs the Key category, just as adding does.
            if (!CanModify(DistrictMetadataCategories.Key))
            {
                m_lastErrorReason = "Die Distriktdaten können nicht geändert werden.";
                return false;
            }
            int ix = FindRowIndex(key);
            if (ix < 0)
            {
                m_lastErrorReason = string.Format("Distrikt {0} nicht gefunden.", key);
                return false;
            }
            var args = new DistrictDeletionEventArgs(key);
            DistrictDeleting?.Invoke(this, args);
            if (args.Cancel)
            {
                m_lastErrorReason = args.ReasonForCancellation;
                return false;
            }
            // The counter keeps the table's BeforeRemove and CommitRemove notifications from
            // raising the deletion events again.
            m_nInternalChange++;
            try
            {
                m_dataSource.RemoveAt(ix);
                // Inside BeginInit/EndInit the removal stays pending until EndInit; otherwise it
                // is committed at once.
                if (m_nInit == 0)
                    m_dataSource.CommitRemove();
            }
            finally
            {
                m_nInternalChange--;
            }
            DistrictDeleted?.Invoke(this, new DistrictDeletionEventArgs(key));
            return true;
        }

        public bool ChangeDistrictKey(object keyOld, object keyNew)
        {
            m_lastErrorReason = null;
            // CanModify is evaluated first, so when no key column exists (provider not ready) the
            // descriptor is never dereferenced.
            if (!CanModify(DistrictMetadataCategories.Key) || KeyColumnDescriptor.IsReadOnly)
            {
                m_lastErrorReason = "Der Schlüssel kann nicht geändert werden.";
                return false;
            }
            int ix = FindRowIndex(keyOld);
            if (ix < 0)
            {
                m_lastErrorReason = string.Format("Distrikt {0} nicht gefunden.", keyOld);
                return false;
            }
            // The new key is adapted and converted just as in AddDistrictData.
            object colKey = ToColumnKey(AdaptToSchema(keyNew));
            if (colKey == null || colKey is DBNull)
            {
                m_lastErrorReason = string.Format("Ungültiger Schlüssel: {0}", keyNew);
                return false;
            }
            int ixNew = FindRowIndex(colKey);
            // A new key that the index finds on the row being renamed itself passes this check.
            if (ixNew >= 0 && ixNew != ix)
            {
                m_lastErrorReason = string.Format("Der Schlüssel {0} existiert bereits.", keyNew);
                return false;
            }
            // Handlers see the caller's old key and the converted new key.
            var args = new DistrictKeyChangeEventArgs(keyOld, colKey);
            DistrictKeyChanging?.Invoke(this, args);
            if (args.Cancel)
            {
                m_lastErrorReason = args.ReasonForCancellation;
                return false;
            }
            m_nInternalChange++;
            try
            {
                KeyColumnDescriptor.SetValue(m_dataSource[ix], colKey);
            }
            finally
            {
                m_nInternalChange--;
            }
            DistrictKeyChanged?.Invoke(this, new DistrictKeyChangeEventArgs(keyOld, colKey));
            return true;
        }

        /// <summary>
        /// None fragt, ob überhaupt geändert werden kann; die übrigen Kategorien zusätzlich ihre Spalte.
        /// </summary>
        public virtual bool CanModify(DistrictMetadataCategories mc)
        {
            // Categories are flags, and a mask such as Name | Fill must pass the test of each
            // category. None passes on the table-wide check alone.
            if (!Ready || m_dataSource.ReadOnly || !m_dataSource.AllowEdit)
                return false;
            if ((mc & DistrictMetadataCategories.Key) != 0
                && !(m_dataSource.AllowNew && m_dataSource.AllowRemove && !KeyColumnDescriptor.IsReadOnly))
                return false;
            if ((mc & DistrictMetadataCategories.KeySchema) != 0 && KeyColumnDescriptor.IsReadOnly)
                return false;
            // Exactly LocationPosition, or any mask with bits outside the six known categories, is
            // decided by CanModifyOther after the key tests. The column checks below are then
            // skipped even for known flags in the same mask.
            if (mc == DistrictMetadataCategories.LocationPosition || (mc & ~(DistrictMetadataCategories.Key | DistrictMetadataCategories.KeySchema
                | DistrictMetadataCategories.Name | DistrictMetadataCategories.Fill | DistrictMetadataCategories.LockState | DistrictMetadataCategories.Weight)) != 0)
                return CanModifyOther(mc);
            if ((mc & DistrictMetadataCategories.Name) != 0 && !IsWritable(NameColumnDescriptor))
                return false;
            if ((mc & DistrictMetadataCategories.Fill) != 0 && !IsWritable(FillColumnDescriptor))
                return false;
            if ((mc & DistrictMetadataCategories.Weight) != 0 && !IsWritable(WeightColumnDescriptor))
                return false;
            if ((mc & DistrictMetadataCategories.LockState) != 0 && !IsWritable(LockStatesColumnDescriptor))
                return false;
            return true;
        }

        /// <summary>
        /// The base table has no further columns, so such categories are refused.
        /// </summary>
        protected virtual bool CanModifyOther(DistrictMetadataCategories mc)
        {
            return false;
        }

        protected static bool IsWritable(PropertyDescriptor pd)
        {
            return pd != null && !pd.IsReadOnly;
        }

        #endregion

        #region IKeySchema

        public object AdaptToSchema(object obj)
        {
            // Null and DBNull pass unchanged, so the catch-all key is never reshaped. Without a
            // schema, keys are returned as given.
            if (m_keySchema == null || obj == null || obj is DBNull)
                return obj;
            return m_keySchema.AdaptToSchema(obj);
        }

        #endregion

        #region ISupportInitialize

        /// <summary>
        /// Klammert mehrere Änderungen als Stapelverarbeitung der Tabelle.
        /// </summary>
        public void BeginInit()
        {
            // Calls nest: each one raises the depth and opens one batch on the current table.
            m_nInit++;
            if (m_dataSource != null)
                m_dataSource.BeginDataBatchUpdate();
        }

        public void EndInit()
        {
            // An unbalanced EndInit throws instead of letting the depth go negative.
            if (m_nInit == 0)
                throw new InvalidOperationException("EndInit ohne BeginInit");
            m_nInit--;
            if (m_dataSource != null)
            {
                // Pending removals are committed only when the outermost bracket closes, and
                // before the batch ends.
                if (m_nInit == 0)
                    m_dataSource.CommitRemove();
                m_dataSource.EndDataBatchUpdate();
            }
        }

        #endregion

        #region DataSource-Ereignisse

        private void AttachDataSource()
        {
            if (m_dataSource == null)
                return;
            m_dataSource.ExtendedListChanged += m_dataSource_ExtendedListChanged;
            m_dataSource.Changed += m_dataSource_Changed;
        }

        private void DetachDataSource()
        {
            if (m_dataSource == null)
                return;
            m_dataSource.ExtendedListChanged -= m_dataSource_ExtendedListChanged;
            m_dataSource.Changed -= m_dataSource_Changed;
        }

        private void m_dataSource_Changed(object sender, LTComponentChangedEventArgs args)
        {
            // A change of the table component may add or remove columns or change CanGetData, so
            // the caches are cleared and readiness is re-checked.
            ResetDescriptors();
            CheckReadyStateChanged();
        }

        /// <summary>
        /// Änderungen direkt in der Tabelle (z. B. im Tabellenfenster) werden als Distriktereignisse weitergegeben.
        /// </summary>
        private void m_dataSource_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e)
        {
            // Notifications are ignored during the provider's own writes, and also when there is
            // no key column, since then no key can be read.
            if (m_nInternalChange > 0 || KeyColumnDescriptor == null)
                return;

            switch (e.ExtendedListChangedType)
            {
                case ExtendedListChangedType.BeforeRemove:
                    // Before a row goes, DistrictDeleting can veto the removal through e.Cancel.
                    // Accepted keys are remembered because the row may be gone by the time the
                    // removal is committed.
                    if (e.RowIndex >= 0 && e.RowIndex < m_dataSource.Count)
                    {
                        object key = KeyColumnDescriptor.GetValue(m_dataSource[e.RowIndex]);
                        var args = new DistrictDeletionEventArgs(key);
                        DistrictDeleting?.Invoke(this, args);
                        if (args.Cancel)
                        {
                            e.Cancel = true;
                            return;
                        }
                        if (key != null)
                            m_pendingRemovedKeys.Add(key);
                    }
                    break;
                case ExtendedListChangedType.CommitRemove:
                    // The list is copied and cleared before the events run, so keys that handlers
                    // queue during the loop are kept for the next commit.
                    var removedKeys = m_pendingRemovedKeys.ToArray();
                    m_pendingRemovedKeys.Clear();
                    foreach (object key in removedKeys)
                        DistrictDeleted?.Invoke(this, new DistrictDeletionEventArgs(key));
                    break;
                case ExtendedListChangedType.CommitItemAdded:
                    // A row added in the table becomes a district only when it is committed with a
                    // non-empty key.
                    if (e.RowIndex >= 0 && e.RowIndex < m_dataSource.Count)
                    {
                        object key = KeyColumnDescriptor.GetValue(m_dataSource[e.RowIndex]);
                        if (key != null && !(key is DBNull))
                            DistrictAdded?.Invoke(this, new DistrictAddedEventArgs(key, GetDistrictData(key)));
                    }
                    break;
                case ExtendedListChangedType.BeforeItemChanged:
                    // Key-column edits raise key-change events with the cell's raw old and new
                    // values. Other columns raise metadata events only if they map to a category.
                    // Either kind of event can cancel the edit.
                    if (e.PropertyDescriptor != null && e.RowIndex >= 0 && e.PropertyDescriptor.Name == KeyColumnDescriptor.Name)
                    {
                        var args = new DistrictKeyChangeEventArgs(e.OldValue, e.NewValue);
                        DistrictKeyChanging?.Invoke(this, args);
                        if (args.Cancel)
                            e.Cancel = true;
                    }
                    else if (e.PropertyDescriptor != null && e.RowIndex >= 0)
                    {
                        DistrictMetadataCategories cat = GetCategory(e.PropertyDescriptor);
                        if (cat != DistrictMetadataCategories.None)
                        {
                            object key = KeyColumnDescriptor.GetValue(m_dataSource[e.RowIndex]);
                            var args = new MetadataChangedEventArgs(key, cat, e.OldValue, e.NewValue);
                            MetadataChanging?.Invoke(this, args);
                            if (args.Cancel)
                                e.Cancel = true;
                        }
                    }
                    break;
                case ExtendedListChangedType.AfterItemChanged:
                    // After the edit, the metadata event reads the row's current key.
                    if (e.PropertyDescriptor != null && e.RowIndex >= 0 && e.PropertyDescriptor.Name == KeyColumnDescriptor.Name)
                    {
                        DistrictKeyChanged?.Invoke(this, new DistrictKeyChangeEventArgs(e.OldValue, e.NewValue));
                    }
                    else if (e.PropertyDescriptor != null && e.RowIndex >= 0 && e.RowIndex < m_dataSource.Count)
                    {
                        DistrictMetadataCategories cat = GetCategory(e.PropertyDescriptor);
                        if (cat != DistrictMetadataCategories.None)
                        {
                            object key = KeyColumnDescriptor.GetValue(m_dataSource[e.RowIndex]);
                            MetadataChanged?.Invoke(this, new MetadataChangedEventArgs(key, cat, e.OldValue, e.NewValue));
                        }
                    }
                    break;
                // Refreshes and column schema changes invalidate the cached descriptors.
                case ExtendedListChangedType.DataRefresh:
                case ExtendedListChangedType.AfterPropertyAdded:
                case ExtendedListChangedType.AfterPropertyRemoved:
                case ExtendedListChangedType.AfterPropertyChanged:
                    ResetDescriptors();
                    CheckReadyStateChanged();
                    break;
            }
        }

        /// <summary>
        /// This holds keys accepted in BeforeRemove that wait for CommitRemove to raise
        /// DistrictDeleted.
        /// </summary>
        private readonly List<object> m_pendingRemovedKeys = new List<object>();

        /// <summary>
        /// Metadatenkategorie der Spalte (None, wenn die Spalte keine Distrikteigenschaft hält).
        /// </summary>
        protected virtual DistrictMetadataCategories GetCategory(PropertyDescriptor pd)
        {
            // Columns are matched by name, and the first match wins in the order Name, Fill,
            // Weight, LockState. Key-column edits are handled before this method is called.
            if (pd == null)
                return DistrictMetadataCategories.None;
            if (pd.Name == m_nameColumn)
                return DistrictMetadataCategories.Name;
            if (pd.Name == m_fillColumn)
                return DistrictMetadataCategories.Fill;
            if (pd.Name == m_weightColumn)
                return DistrictMetadataCategories.Weight;
            if (pd.Name == m_lockStatesColumn)
                return DistrictMetadataCategories.LockState;
            return DistrictMetadataCategories.None;
        }

        #endregion

        #region Hilfsfunktionen

        protected void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            PropertyChanged?.Invoke(this, new LTPropertyChangedArgs<object>(propertyName, oldValue, newValue));
        }

        protected void RaiseMetadataChanging(MetadataChangedEventArgs e)
        {
            MetadataChanging?.Invoke(this, e);
        }

        protected void RaiseMetadataChanged(MetadataChangedEventArgs e)
        {
            MetadataChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Eigene Tabellenänderungen klammern, damit sie nicht noch einmal als Tabellenereignis gemeldet werden.
        /// </summary>
        protected void BeginInternalChange()
        {
            // Subclasses must pair this with EndInternalChange in a try/finally, as SetPosition
            // does. Otherwise direct table edits stop being reported.
            m_nInternalChange++;
        }

        protected void EndInternalChange()
        {
            m_nInternalChange--;
        }

        protected void CheckReadyStateChanged()
        {
            bool ready = Ready;
            if (ready == m_bLastReady)
                return;
            m_bLastReady = ready;
            ReadyStateChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region XML

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
            // Each column setter runs, so descriptors reset and ReadyStateChanged may fire during
            // reading. The current value is passed as the fallback.
            KeyColumnName = h.GetAttribute("KeyColumn", KeyColumnName);
            NameColumnName = h.GetAttribute("NameColumn", NameColumnName);
            FillColumnName = h.GetAttribute("FillColumn", FillColumnName);
            WeightColumnName = h.GetAttribute("WeightColumn", WeightColumnName);
            LockStatesColumnName = h.GetAttribute("LockStatesColumn", LockStatesColumnName);
            SimulateDBNullExistsAlways = h.GetAttribute("SimulateDBNullExistsAlways", SimulateDBNullExistsAlways);
            // Subclass attributes are read after the base ones and before the base class's
            // elements, in the same order WriteXml writes them.
            ReadXmlAttributes(h);
            h.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        protected virtual void ReadXmlAttributes(LTXmlReaderHelper h)
        {
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            h.WriteAttributeString("KeyColumn", KeyColumnName);
            h.WriteAttributeString("NameColumn", NameColumnName);
            h.WriteAttributeString("FillColumn", FillColumnName);
            h.WriteAttributeString("WeightColumn", WeightColumnName);
            h.WriteAttributeString("LockStatesColumn", LockStatesColumnName);
            h.WriteAttributeString("SimulateDBNullExistsAlways", SimulateDBNullExistsAlways);
            WriteXmlAttributes(h);
            h.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        protected virtual void WriteXmlAttributes(LTXmlWriterHelper h)
        {
        }

        #endregion

        public override string ToString()
        {
            // The table's caption names the provider once a table is set.
            return m_dataSource == null ? base.ToString() : m_dataSource.Caption;
        }
    }

    /// <summary>
    /// Distriktdatenspeicher für Standorte: zusätzlich Breiten- und Längengradspalte.
    /// Die Position ist (X = Länge, Y = Breite) in Grad (WGS84).
    /// </summary>
    [Serializable]
    public class DataSourceBasedDistrictLocationDataProvider : DataSourceBasedDistrictDataProvider, IDistrictLocationDataProvider
    {
        private string m_latColumn;
        private string m_lonColumn;
        private PropertyDescriptor m_pdLat;
        private PropertyDescriptor m_pdLon;

        public string LatColumnName
        {
            get { return m_latColumn; }
            // Unlike the base column names, this clears only its own descriptor and skips the
            // Ready check, since Ready does not depend on coordinates.
            set
            {
                if (m_latColumn == value)
                    return;
                var old = m_latColumn;
                m_latColumn = value;
                m_pdLat = null;
                OnPropertyChanged("LatColumnName", old, value);
            }
        }

        public string LonColumnName
        {
            get { return m_lonColumn; }
            set
            {
                if (m_lonColumn == value)
                    return;
                var old = m_lonColumn;
                m_lonColumn = value;
                m_pdLon = null;
                OnPropertyChanged("LonColumnName", old, value);
            }
        }

        public PropertyDescriptor LatColumnDescriptor
        {
            get { return GetPropertyDescriptor(m_latColumn, ref m_pdLat); }
        }

        public PropertyDescriptor LonColumnDescriptor
        {
            get { return GetPropertyDescriptor(m_lonColumn, ref m_pdLon); }
        }

        /// <summary>
        /// ResetDescriptors calls this, so table and base column changes also drop the coordinate
        /// descriptors.
        /// </summary>
        protected override void OnResetDescriptors()
        {
            m_pdLat = m_pdLon = null;
        }

        protected override DataSourceBasedDistrictData CreateDistrictData(object key, object dbStoredKey)
        {
            return new DataSourceBasedDistrictLocationData(this, key, dbStoredKey);
        }

        /// <summary>
        /// Position eines Standorts, null wenn Breite oder Länge fehlt.
        /// </summary>
        internal PointF? GetPosition(object key)
        {
            object row = FindRow(key);
            // The position is null when the row or either column is missing, or when either cell
            // is empty, non-numeric or NaN.
            if (row == null || LatColumnDescriptor == null || LonColumnDescriptor == null)
                return null;
            double? lat = ToDouble(LatColumnDescriptor.GetValue(row));
            double? lon = ToDouble(LonColumnDescriptor.GetValue(row));
            if (!lat.HasValue || !lon.HasValue)
                return null;
            // X is longitude and Y is latitude, each narrowed to float; for example, latitude 52.5
            // and longitude 13.4 become (13.4, 52.5).
            return new PointF((float)lon.Value, (float)lat.Value);
        }

        internal bool SetPosition(object key, PointF? position)
        {
            object row = FindRow(key);
            // Only the row and the writability of both columns are checked before
            // MetadataChanging, which receives the old and new position.
            if (row == null || !IsWritable(LatColumnDescriptor) || !IsWritable(LonColumnDescriptor))
                return false;
            PointF? old = GetPosition(key);
            var args = new MetadataChangedEventArgs(key, DistrictMetadataCategories.LocationPosition, old, position);
            RaiseMetadataChanging(args);
            if (args.Cancel)
                return false;
            // Both cells are written inside one internal-change bracket, so the table's two item
            // notifications raise no extra events. A null position clears both cells.
            BeginInternalChange();
            try
            {
                SetCoordinate(LatColumnDescriptor, row, position.HasValue ? (double?)position.Value.Y : null);
                SetCoordinate(LonColumnDescriptor, row, position.HasValue ? (double?)position.Value.X : null);
            }
            finally
            {
                EndInternalChange();
            }
            RaiseMetadataChanged(args);
            return true;
        }

        private static void SetCoordinate(PropertyDescriptor pd, object row, double? value)
        {
            if (!value.HasValue)
            {
                pd.SetValue(row, DBNull.Value);
                return;
            }
            // A value the column type cannot hold is stored as DBNull.
            pd.SetValue(row, LTConvert.ChangeTypeOrReturnNull(value.Value, pd.PropertyType) ?? DBNull.Value);
        }

        private static double? ToDouble(object v)
        {
            if (v == null || v is DBNull)
                return null;
            try
            {
                // Parsing uses the invariant culture, so "13.4" is 13.4 in every locale; NaN
                // counts as missing.
                double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
                return double.IsNaN(d) ? (double?)null : d;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected override void WriteRow(object row, IDistrictData dd)
        {
            base.WriteRow(row, dd);
            var ld = dd as IDistrictLocationData;
            // The position is written only when dd has one and both columns are writable;
            // otherwise both cells keep their defaults.
            if (ld != null && ld.Position.HasValue && IsWritable(LatColumnDescriptor) && IsWritable(LonColumnDescriptor))
            {
                SetCoordinate(LatColumnDescriptor, row, ld.Position.Value.Y);
                SetCoordinate(LonColumnDescriptor, row, ld.Position.Value.X);
            }
        }

        protected override bool CanModifyOther(DistrictMetadataCategories mc)
        {
            if (mc == DistrictMetadataCategories.LocationPosition)
                return IsWritable(LatColumnDescriptor) && IsWritable(LonColumnDescriptor);
            return base.CanModifyOther(mc);
        }

        protected override DistrictMetadataCategories GetCategory(PropertyDescriptor pd)
        {
            // Either coordinate column maps to LocationPosition. A direct edit of latitude alone
            // is therefore reported as a position change carrying that cell's raw old and new
            // values, not points.
            if (pd != null && (pd.Name == m_latColumn || pd.Name == m_lonColumn))
                return DistrictMetadataCategories.LocationPosition;
            return base.GetCategory(pd);
        }

        protected override void ReadXmlAttributes(LTXmlReaderHelper h)
        {
            LatColumnName = h.GetAttribute("LatColumn", LatColumnName);
            LonColumnName = h.GetAttribute("LonColumn", LonColumnName);
        }

        protected override void WriteXmlAttributes(LTXmlWriterHelper h)
        {
            h.WriteAttributeString("LatColumn", LatColumnName);
            h.WriteAttributeString("LonColumn", LonColumnName);
        }
    }
}
