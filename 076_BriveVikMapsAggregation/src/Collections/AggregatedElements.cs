/*
 * Exposes the elements of an AggregationStructure as a layer element collection that can be read
 * by position or by key, with each element built on demand through the structure's CreateElement.
 * The structure's KeyToIndexMapper is the shared lookup: an int index yields a key, and a key
 * yields an index that is negative when the key is unknown. Positional and keyed access both end
 * in GetElement. Count reports zero until the structure is set and Ready, so enumeration yields
 * nothing before then.
 */
namespace BriveVik.Maps.Aggregation.Collections
{
    using System.Collections;
    using System.Collections.Generic;
    using BriveVik.Common.Logging;
    using BriveVik.Maps.Aggregation.Physical;
    using BriveVik.Maps.Aggregation.Physical.PointStructures;
    using BriveVik.Maps.Providers;

    /// <seealso cref="ILayerElements" />
    /// <seealso cref="IEnumerable" />
    internal class AggregatedElements : ILayerElements, IEnumerable
    {
        #region Properties
        public AggregationStructure Structure { get; set; }
        #endregion

        #region Ladung, Konstruktoren + Destruktor
        public AggregatedElements(AggregationStructure structure)
        {
            TraceHelper.TraceVerbose("AggregatedElements()");

            Structure = structure;
        }
        #endregion

        #region Eigenschaften für ILayerElementd
        /// <summary>
        /// Elemente, Elementbereiche vorhanden
        /// </summary>
        /// <value>
        /// The range.
        /// </value>
        LayerElementsRanges ILayerElements.Range
        {
            get
            {
                // The range is fixed at None whatever the structure holds.
                return LayerElementsRanges.None;
            }
        }
        #endregion

        #region Eigenschaften für ILayerElements
        /// <summary>
        /// Lese Anzahl der Elemente
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public uint Count
        {
            get
            {
                // A null or not-ready structure reads as empty instead of throwing, which keeps
                // GetEnumerator from touching the mapper too early.
                if ((Structure == null) || (!Structure.Ready))
                    return 0;

                return (uint)Structure.KeyToIndexMapper.Count;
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
            // Unlike Count, this has no null or Ready check, so callers must stay within Count.
            return Structure.KeyToIndexMapper[(int)n];
        }

        /// <summary>
        /// Gibt Element vom Index
        /// </summary>
        /// <value>
        /// The <see cref="ILayerElement"/>.
        /// </value>
        /// <param name="n">The n.</param>
        /// <returns></returns>
        public ILayerElement this[uint n]
        {
            get
            {
                // Positional access turns the index into its key first and skips the key check,
                // since the key came from the mapper itself.
                object key = Structure.KeyToIndexMapper[(int)n];
                return GetElement(key, false);
            }
        }
        #endregion

        #region Methoden für ILayerElements
        public ILayerElement this[object key]
        {
            get
            {
                return GetElement(key, true);
            }
        }
        #endregion

        #region Methods
        protected virtual ILayerElement GetElement(object key, bool checkKey)
        {
            if (checkKey)
            {
                // A negative index means the mapper does not know the key, so null is returned
                // instead of an element.
                var index = Structure.KeyToIndexMapper[key];
                if (index < 0)
                    return null;

                // The key is swapped for the mapper's own stored key at that index, so
                // CreateElement gets the stored instance even when the caller passed an equal but
                // different object.
                key = Structure.KeyToIndexMapper[index];
            }

            // Elements are not cached in this class; each access asks the structure again.
            return Structure.CreateElement(key);
        }
        #endregion

        #region IEnumerable

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            // Count is read again on each pass, so a structure that stops being ready partway ends
            // the loop early.
            for (uint n = 0; n < Count; n++)
                yield return this[n];
        }
        #endregion
    }
}
