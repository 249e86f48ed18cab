/*
 * Presents the elements of a PointStructureBase as a layer element collection, creating a
 * PointStructureElement for an index each time one is asked for. Count and keys come from the
 * structure's element data. Keyed lookup turns a key into an index through KeyToIndex and then
 * goes the same way as positional access. CreateElement is the hook subclasses override to return
 * another element type for the same index.
 */
namespace BriveVik.Maps.Aggregation.Collections
{
    using System.Collections;
    using BriveVik.Maps.Aggregation.Elements.PointStructures;
    using BriveVik.Maps.Aggregation.Physical.PointStructures;
    using BriveVik.Maps.Providers;

    public class PointStructureElements : ILayerElements, IEnumerable
    {
        #region Variablen
        private PointStructureBase m_struktur;
        #endregion

        #region Eigenschaften
        #endregion

        #region Eigenschaften 2
        public PointStructureBase Struktur { get { return m_struktur; } }
        #endregion

        #region Konstruktoren + Destruktor
        public PointStructureElements(PointStructureBase struktur)
        {
            m_struktur = struktur;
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
            // Range is fixed at None.
            get { return LayerElementsRanges.None; }
        }
        #endregion

        #region Eigenschaften für ILayerElements
        public uint Count
        {
            get
            {
                // A missing structure reads as zero elements, so enumeration yields nothing.
                return m_struktur?.GetElementCount() ?? 0;
            }
        }
        #endregion

        #region Methoden für ILayerLayerElements
        public object IndexToKey(uint n)
        {
            // Unlike Count, this reads the structure without a null check.
            return m_struktur.GetElementData(n).Key;
        }

        /// <summary>
        /// Erzeuge ein Element
        /// </summary>
        /// <param name="n">The n.</param>
        /// <returns></returns>
        protected virtual ILayerElement CreateElement(uint n)
        {
            // The element is given this collection and its index.
            return new PointStructureElement(this, n);
        }

        /// <summary>
        /// Element abfragen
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
                // Each read calls CreateElement afresh, so with this base implementation two reads
                // of the same index return separate instances.
                return CreateElement(n);
            }
        }
        #endregion

        #region Methoden für ILayerElements
        public ILayerElement this[object key]
        {
            get
            {
                // uint.MaxValue is the not-found marker from KeyToIndex; any other value is used
                // as an index.
                uint n = m_struktur.KeyToIndex(key);
                if (n != uint.MaxValue)
                    return CreateElement(n);

                return null;
            }
        }
        #endregion

        #region IEnumerable 
        /// <summary>
        /// Enumerator
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            // Going through the indexer means a subclass that overrides CreateElement also changes
            // what enumeration yields.
            for (uint n = 0; n < Count; n++)
                yield return this[n];
        }
        #endregion
    }
}
