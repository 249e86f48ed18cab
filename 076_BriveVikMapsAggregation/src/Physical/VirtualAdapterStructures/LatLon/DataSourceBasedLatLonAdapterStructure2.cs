/*
 * Exposes each district stored in an IDistrictLocationDataProvider as a point element, with the
 * district's name and position. Element indices are positions in a key list that is read lazily
 * from the store's StoredKeys and cached. The cache is dropped when the store is replaced and
 * whenever the store raises its added, deleted or key-changed events. Because of this, an index
 * can refer to a different district after such a change. Dispose sets the store to null, which
 * also detaches the event handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.AggregateData;

namespace BriveVik.Maps.Aggregation.Physical.VirtualAdapterStructures.LatLon
{
    /// <summary>
    /// Punktstruktur über einem Distriktdatenspeicher mit Standorten (<see cref="IDistrictLocationDataProvider"/>):
    /// je gespeichertem Distrikt ein Element mit dessen Namen und Position.
    /// </summary>
    public class DataSourceBasedLatLonAdapterStructure2 : LatLonAdapterStructure
    {
        private IDistrictLocationDataProvider m_districtPropertyStore;
        private List<object> m_keys;

        public DataSourceBasedLatLonAdapterStructure2()
        {
        }

        /// <summary>
        /// Speicher der Distrikte mit Standort
        /// </summary>
        public IDistrictLocationDataProvider DistrictPropertyStore
        {
            get { return m_districtPropertyStore; }
            set
            {
                // Returning early for the same store avoids subscribing the handlers a second
                // time.
                if (ReferenceEquals(m_districtPropertyStore, value))
                    return;
                // Detaching from the old store stops it from invalidating this cache, and it no
                // longer holds this object through its event lists.
                if (m_districtPropertyStore != null)
                {
                    m_districtPropertyStore.DistrictAdded -= Store_Changed;
                    m_districtPropertyStore.DistrictDeleted -= Store_Changed;
                    m_districtPropertyStore.DistrictKeyChanged -= Store_Changed;
                }
                m_districtPropertyStore = value;
                // The cached keys belong to the old store and are rebuilt from the new one on next
                // use.
                m_keys = null;
                if (m_districtPropertyStore != null)
                {
                    m_districtPropertyStore.DistrictAdded += Store_Changed;
                    m_districtPropertyStore.DistrictDeleted += Store_Changed;
                    m_districtPropertyStore.DistrictKeyChanged += Store_Changed;
                }
            }
        }

        /// <summary>
        /// Any of the three events only drops the cache; the key list is re-read on the next access
        /// to Keys.
        /// </summary>
        private void Store_Changed(object sender, EventArgs e)
        {
            m_keys = null;
        }

        private List<object> Keys
        {
            get
            {
                // With no store the list stays empty, which gives a count of 0 and out-of-range
                // results elsewhere.
                if (m_keys == null)
                {
                    m_keys = new List<object>();
                    if (m_districtPropertyStore != null)
                    {
                        foreach (object key in m_districtPropertyStore.StoredKeys)
                            m_keys.Add(key);
                    }
                }
                return m_keys;
            }
        }

        #region LatLonAdapterStructure

        protected override Type GetKeyType()
        {
            // The key type is the runtime type of the first key, or string when there are no keys.
            return Keys.Count == 0 ? typeof(string) : Keys[0].GetType();
        }

        protected override uint GetElementCount()
        {
            return (uint)Keys.Count;
        }

        /// <summary>
        /// A linear search with LTGeneralKeyComparer, so each lookup costs time proportional to the
        /// number of keys; uint.MaxValue means not found.
        /// </summary>
        protected override uint KeyToIndex(object key)
        {
            var comparer = BriveVik.Common.Comparison.LTGeneralKeyComparer.Instance;
            for (int i = 0; i < Keys.Count; i++)
            {
                if (comparer.Equals(Keys[i], key))
                    return (uint)i;
            }
            return uint.MaxValue;
        }

        protected override IElementData GetElementData(uint n)
        {
            // Returns null for an index beyond the cached keys or when no store is set.
            if (n >= Keys.Count || m_districtPropertyStore == null)
                return null;
            object key = Keys[(int)n];
            IDistrictData dd = m_districtPropertyStore.GetDistrictData(key);
            var ld = dd as IDistrictLocationData;
            var ed = new ElementData();
            ed.Key = key;
            // Without district data the name falls back to the key as text.
            ed.Name = dd == null ? Convert.ToString(key) : dd.Name;
            // A position is used only if the data implements IDistrictLocationData and its
            // Position has a value; otherwise the placement is empty.
            ed.ParentPlacement = ld != null && ld.Position.HasValue
                ? new RectangleF(ld.Position.Value, SizeF.Empty)
                : RectangleF.Empty;
            return ed;
        }

        #endregion

        public override void Dispose()
        {
            // Setting the property to null, rather than the field, detaches the handlers before
            // the base class disposes.
            DistrictPropertyStore = null;
            base.Dispose();
        }

        private sealed class ElementData : IElementData
        {
            public object Key { get; set; }
            public string Name { get; set; }
            public RectangleF ParentPlacement { get; set; }
        }
    }
}
