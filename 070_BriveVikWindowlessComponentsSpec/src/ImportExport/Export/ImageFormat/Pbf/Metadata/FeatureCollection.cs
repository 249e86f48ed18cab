/*
 * Presents a layer's elements as a read-only dictionary from each element's key string to a
 * FeatureMetaData. Nothing is cached: every lookup, key list or enumeration goes back to
 * LayerElements and builds fresh FeatureMetaData wrappers, all sharing the one ToWgs projection.
 * The lookups, Count, the public Keys and Values and the enumerators work. Every mutating member,
 * and the indexer, Keys and Values reached through the IDictionary interface, throw
 * NotSupportedException. Callers therefore have to hold the concrete type or use TryGetValue and
 * enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat.Pbf.Metadata
{
    class FeatureCollection : IDictionary<string, FeatureMetaData>
    {
        /// <summary>
        /// This constructor leaves LayerElements and ToWgs null, so only the public constructor
        /// gives an instance that can answer lookups.
        /// </summary>
        private FeatureCollection()
        {
        }


        public FeatureCollection(ILayerElements elems, BriveVik.Projection.Projection toWgs)
        {
            LayerElements = elems;
            ToWgs = toWgs;
        }

        public ILayerElements LayerElements { get; set; }

        public BriveVik.Projection.Projection ToWgs { get; set; }


        /// <summary>
        /// A key counts as present when the layer's string indexer returns non-null; no metadata
        /// object is built for this check.
        /// </summary>
        public bool ContainsKey(string key)
        {
            return LayerElements[key] != null;
        }

        /// <summary>
        /// On a miss, value stays null and the method returns false; on a hit, a new wrapper is
        /// built on every call.
        /// </summary>
        public bool TryGetValue(string key, out FeatureMetaData value)
        {
            var elem = LayerElements[key];
            value = null;
            if(elem != null)
            {
                value = new FeatureMetaData(elem, ToWgs);
            }
            return (elem != null);
        }

        /// <summary>
        /// Unlike a Dictionary, this indexer returns null for an unknown key instead of throwing
        /// KeyNotFoundException.
        /// </summary>
        public FeatureMetaData this[string key]
        {
            get
            {
                var elem = LayerElements[key];
                if (elem != null)
                {
                    return new FeatureMetaData(elem, ToWgs);
                }
                else
                {
                    return null;
                }
             }
        }


        /// <summary>
        /// Lazy: each enumeration walks LayerElements afresh and converts each element's Key with
        /// ToString, so the keys follow the layer's current content. This property hides the
        /// explicit IDictionary Keys further down, which throws.
        /// </summary>
        public IEnumerable<string> Keys
        {
            get
            {
                foreach (ILayerElement elem in LayerElements)
                    yield return elem.Key.ToString();
            }
        }

        public IEnumerable<FeatureMetaData> Values
        {
            get
            {
                foreach (ILayerElement elem in LayerElements)
                    yield return new FeatureMetaData(elem, ToWgs);
            }
        }


        public int Count
        {
            get { return (int) LayerElements.Count; }
        }

        /// <summary>
        /// Shared by both GetEnumerator overloads, so typed and untyped enumeration yield the same
        /// pairs, each with a new FeatureMetaData.
        /// </summary>
        private IEnumerator<KeyValuePair<string, FeatureMetaData>> Enumerate()
        {
            foreach (ILayerElement elem in LayerElements)
                yield return new KeyValuePair<string, FeatureMetaData>(elem.Key.ToString(), new FeatureMetaData(elem, ToWgs));
        }

        public IEnumerator<KeyValuePair<string, FeatureMetaData>> GetEnumerator()
        {
            return Enumerate();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Enumerate();
        }

        #region Interface

        /// <summary>
        /// Every mutator in this region throws NotSupportedException, which matches IsReadOnly
        /// returning true.
        /// </summary>
        public void Add(string key, FeatureMetaData value)
        {
            throw new NotSupportedException();
        }


        public bool Remove(string key)
        {
            throw new NotSupportedException();
        }



        /// <summary>
        /// This indexer throws even on get, so code that holds the object only as IDictionary must
        /// use TryGetValue rather than indexing.
        /// </summary>
        FeatureMetaData IDictionary<string, FeatureMetaData>.this[string key]
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }



        /// <summary>
        /// The interface-typed Keys and Values throw; use the public IEnumerable versions through
        /// the class type instead.
        /// </summary>
        ICollection<string> IDictionary<string, FeatureMetaData>.Keys
        {
            get { throw new NotSupportedException(); }
        }

       

        ICollection<FeatureMetaData> IDictionary<string, FeatureMetaData>.Values
        {
            get { throw new NotSupportedException(); }
        }

        public void Add(KeyValuePair<string, FeatureMetaData> item)
        {
            throw new NotSupportedException();
        }


        public void Clear()
        {
            throw new NotSupportedException();
        }

       


        /// <summary>
        /// CopyTo also throws, so helpers that copy through ICollection, such as the List&lt;T&gt;
        /// constructor, fail on this type; enumerate it instead.
        /// </summary>
        public bool Contains(KeyValuePair<string, FeatureMetaData> item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(KeyValuePair<string, FeatureMetaData>[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public bool Remove(KeyValuePair<string, FeatureMetaData> item)
        {
            throw new NotSupportedException();
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        #endregion
    }
}
