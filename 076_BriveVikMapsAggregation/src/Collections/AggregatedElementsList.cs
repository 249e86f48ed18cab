/*
 * Wraps a given list of layer elements as an ILayerElements collection with a chosen range,
 * ViewField by default. Positional access reads the list directly, and keyed lookup scans it in
 * order. The list is held by reference, so later changes to it show through this collection.
 */
namespace BriveVik.Maps.Aggregation.Collections
{
    using System.Collections;
    using System.Collections.Generic;
    using System;
    using BriveVik.Maps.Providers;

    internal class AggregatedElementsList : ILayerElements, IEnumerable
    {
        #region Variable
        private IList<ILayerElement> m_elements;
        #endregion

        #region Properties
        #endregion

        #region Urladung
        #endregion

        #region Konstruktoren + Destruktor
        public AggregatedElementsList(IList<ILayerElement> elements, LayerElementsRanges elementsRange = LayerElementsRanges.ViewField)
        {
            m_elements = elements;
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
                return (uint)m_elements.Count;
            }
        }
        #endregion

        #region Methoden für ILayerLayerElements
        /// <summary>
        /// Gib Key des Index zurück
        /// </summary>
        /// <param name="n">The n.</param>
        /// <returns></returns>
        public object IndexToKey(uint n)
        {
            // Throws if the entry at n is null, whereas the keyed lookup skips null entries.
            return m_elements[(int)n].Key;
        }

        public ILayerElement this[uint n]
        {
            get
            {
                return m_elements[(int)n];
            }
        }
        #endregion

        #region Methoden für ILayerElements
        public ILayerElement this[object key]
        {
            get
            {
                // Linear scan on each lookup; with duplicate keys the first matching element wins.
                foreach (var element in m_elements)
                {
                    // The static object.Equals copes with null on either side, so a null key
                    // matches an element whose Key is null.
                    if (element != null && Equals(element.Key, key))
                        return element;
                }

                return null;
            }
        }
        #endregion

        #region IEnumerable
        public IEnumerator GetEnumerator()
        {
            // Enumerates the underlying list as is, null entries included.
            return m_elements.GetEnumerator();
        }
        #endregion
    }
}
