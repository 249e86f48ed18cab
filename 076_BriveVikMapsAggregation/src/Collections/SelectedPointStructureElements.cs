/*
 * Restricts a geographic structure's elements to a given list of keys, in the order of that list.
 * Index n maps to the nth key, and the element is then fetched by key from the collection that
 * GetElements returns, which subclasses can replace. The key list is held by reference, so later
 * changes to it alter Count and lookups.
 */
namespace BriveVik.Maps.Aggregation.Collections
{
    using System.Collections;
    using System.Collections.Generic;
    using System;
    using BriveVik.Maps.Aggregation.Physical.PointStructures;
    using BriveVik.Maps.Providers;

    public class SelectedPointStructureElements : ILayerElements, IEnumerable
    {
        #region Variablen
        private IGeographicStructure m_struktur;
        private List<object> m_keys;
        #endregion

        #region Eigenschaften
        #endregion

        #region Urladung + UrOffset-Kontrolle
        #endregion

        #region Konstruktoren + Destruktor
        public SelectedPointStructureElements(IGeographicStructure struktur, List<object> keys, LayerElementsRanges elementsRange = LayerElementsRanges.ViewField)
        {
            m_struktur = struktur;
            m_keys = keys;
            Range = elementsRange;
        }
        #endregion

        #region Eigenschaften für ILayerElementd
        /// <summary>
        /// Elemente, Elementbereiche vorhanden
        /// </summary>
        /// <value>
        /// The range.
        /// </value>
        public LayerElementsRanges Range { get; }
        #endregion

        #region Eigenschaften für ILayerElements
        public uint Count
        {
            get
            {
                return (uint)m_keys.Count;
            }
        }
        #endregion

        #region Methoden für ILayerLayerElements
        public object IndexToKey(uint n)
        {
            // The index is a position in the key list, not in the underlying structure.
            return m_keys[(int)n];
        }

        protected virtual ILayerElements GetElements()
        {
            // Read on every access and not cached.
            return m_struktur.Elements;
        }

        public ILayerElement this[uint n]
        {
            get
            {
                // The underlying collection is asked by key, so what comes back for a key the
                // structure lacks depends on that collection.
                return GetElements()[IndexToKey(n)];
            }
        }
        #endregion

        #region Methoden für ILayerElements
        public ILayerElement this[object key]
        {
            get
            {
                // A key outside the selection yields null even when the structure has it; Contains
                // is a linear scan using Equals.
                if (!(m_keys.Contains(key)))
                    return null;

                return GetElements()[key];
            }
        }
        #endregion

        #region IEnumerable
        public IEnumerator GetEnumerator()
        {
            // A key listed twice is yielded once for each occurrence.
            for (uint n = 0; n < Count; n++)
                yield return this[n];
        }
        #endregion
    }
}
