/*
 * Presents one district's row in the provider's table as IDistrictData without copying any values.
 * Each getter looks the row up again by DBStoredKey through the provider and converts the raw
 * cell. Each setter goes through Set, which calls the provider's SetValue, so the change is
 * checked by CanModify and raises MetadataChanging and MetadataChanged. A refused change surfaces
 * as an InvalidOperationException carrying the provider's last error reason. The location subclass
 * adds Position, which it passes on to the location provider's GetPosition and SetPosition.
 */
using System;

using BriveVik.Drawing;

namespace BriveVik.Maps.Aggregation.AggregateData
{
    /// <summary>
    /// Sicht auf die Zeile eines Distrikts im <see cref="DataSourceBasedDistrictDataProvider"/>:
    /// gelesen wird immer der aktuelle Tabelleninhalt, Zuweisungen gehen über den Speicher (mit Ereignissen).
    /// </summary>
    public class DataSourceBasedDistrictData : IDistrictData
    {
        private readonly DataSourceBasedDistrictDataProvider m_provider;

        /// <summary>
        /// Key is what the caller asked for, while dbStoredKey is the value read back from the key
        /// column and is used for every row lookup; for the catch-all district both are DBNull.
        /// </summary>
        internal DataSourceBasedDistrictData(DataSourceBasedDistrictDataProvider provider, object key, object dbStoredKey)
        {
            m_provider = provider;
            Key = key;
            DBStoredKey = dbStoredKey;
        }

        protected DataSourceBasedDistrictDataProvider Provider
        {
            get { return m_provider; }
        }

        public object Key { get; private set; }

        /// <summary>
        /// Schlüssel in der Schreibweise der Tabelle (kann sich in Groß-/Kleinschreibung oder Typ vom angefragten unterscheiden).
        /// </summary>
        public object DBStoredKey { get; private set; }

        public string Name
        {
            get
            {
                object v = m_provider.GetValue(DBStoredKey, m_provider.NameColumnDescriptor);
                // A DBNull cell already arrives as null from GetValue; any other cell type, such
                // as a number, becomes text.
                return v == null ? null : Convert.ToString(v);
            }
            set
            {
                // The current Name is read first so that the events get an old value; the new
                // value doubles as the column value.
                Set(DistrictMetadataCategories.Name, m_provider.NameColumnDescriptor, Name, value, value);
            }
        }

        public Brush Fill
        {
            get
            {
                // A table without a colour column gives its districts the default fill, as the map draws them.
                if (m_provider.FillColumnDescriptor == null)
                    return Physical.AggregationStructure.GetDefaultAggregateFill(Key);
                // Stored HTML colour text becomes a SolidBrush; an empty or unparsable cell gives
                // null here, not the default fill.
                return DataSourceBasedDistrictDataProvider.ColumnValueToFill(m_provider.GetValue(DBStoredKey, m_provider.FillColumnDescriptor));
            }
            set
            {
                // Without a fill column the descriptor is null, so SetValue refuses and Set
                // throws.
                Set(DistrictMetadataCategories.Fill, m_provider.FillColumnDescriptor, Fill, value, DataSourceBasedDistrictDataProvider.FillToColumnValue(value));
            }
        }

        public DistrictLockStates LockState
        {
            get
            {
                return DataSourceBasedDistrictDataProvider.ColumnValueToLockState(m_provider.GetValue(DBStoredKey, m_provider.LockStatesColumnDescriptor));
            }
            set
            {
                // With no lock column, ushort is only a conversion target; the null descriptor
                // then makes Set throw. A null state is written as DBNull.
                object colValue = value == null ? null : global::BriveVik.Common.Conversion.LTConvert.ChangeTypeOrReturnNull((ushort)value,
                    m_provider.LockStatesColumnDescriptor == null ? typeof(ushort) : m_provider.LockStatesColumnDescriptor.PropertyType);
                Set(DistrictMetadataCategories.LockState, m_provider.LockStatesColumnDescriptor, LockState, value, colValue);
            }
        }

        public float Weight
        {
            get
            {
                return DataSourceBasedDistrictDataProvider.ColumnValueToWeight(m_provider.GetValue(DBStoredKey, m_provider.WeightColumnDescriptor));
            }
            set
            {
                object colValue = global::BriveVik.Common.Conversion.LTConvert.ChangeTypeOrReturnNull(value,
                    m_provider.WeightColumnDescriptor == null ? typeof(float) : m_provider.WeightColumnDescriptor.PropertyType);
                Set(DistrictMetadataCategories.Weight, m_provider.WeightColumnDescriptor, Weight, value, colValue);
            }
        }

        /// <summary>
        /// The catch-all district has a null or DBNull stored key and no row, so writes to it are
        /// rejected before the provider is asked.
        /// </summary>
        private void Set(DistrictMetadataCategories cat, System.ComponentModel.PropertyDescriptor pd, object oldValue, object newValue, object columnValue)
        {
            if (DBStoredKey == null || DBStoredKey is DBNull)
                throw new InvalidOperationException("Der Sammeldistrikt der nicht zugeordneten Elemente hat keine eigenen Daten.");
            // SetValue returns false for a missing or read-only column, a refused category, a
            // vanished row or a cancelling MetadataChanging handler.
            if (!m_provider.SetValue(DBStoredKey, cat, pd, oldValue, newValue, columnValue))
                throw new InvalidOperationException(m_provider.GetLastErrorReason ?? "Der Wert kann nicht geändert werden.");
        }

        public override string ToString()
        {
            return Convert.ToString(Key);
        }
    }

    /// <summary>
    /// Zeilensicht eines Standorts mit Position (X = Länge, Y = Breite).
    /// </summary>
    public class DataSourceBasedDistrictLocationData : DataSourceBasedDistrictData, IDistrictLocationData
    {
        internal DataSourceBasedDistrictLocationData(DataSourceBasedDistrictLocationDataProvider provider, object key, object dbStoredKey)
            : base(provider, key, dbStoredKey)
        {
        }

        public PointF? Position
        {
            get
            {
                // Computed on every read from the two coordinate columns; it is null when either
                // cell is empty.
                return ((DataSourceBasedDistrictLocationDataProvider)Provider).GetPosition(DBStoredKey);
            }
            set
            {
                if (!((DataSourceBasedDistrictLocationDataProvider)Provider).SetPosition(DBStoredKey, value))
                    throw new InvalidOperationException(Provider.GetLastErrorReason ?? "Die Position kann nicht geändert werden.");
            }
        }
    }
}
