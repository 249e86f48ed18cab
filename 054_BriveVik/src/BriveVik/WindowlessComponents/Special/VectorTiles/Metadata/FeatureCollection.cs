/*
 * Presents the elements of a layer as a read-only dictionary of feature metadata keyed by each
 * element's key text. Every lookup and every enumeration step wraps the found ILayerElement in a
 * new FeatureMetaData that shares this collection's ToWgs projection, so results always reflect
 * LayerElements as it is at that moment. Both properties must be set before use. Every member that
 * would change the collection throws.
 */
using System.Collections.Generic;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.Metadata
{
    class FeatureCollection : IDictionary<string, FeatureMetaData>
    {
        /// <summary>
        /// Not reachable from outside, so callers must supply the elements and projection through
        /// the two-argument constructor.
        /// </summary>
        FeatureCollection()
        {

        }

        public FeatureCollection( ILayerElements elems, Projection.Projection toWgs )
        {
            LayerElements=elems;
            ToWgs=toWgs;
        }

        public ILayerElements LayerElements { get; set; }

        public Projection.Projection ToWgs { get; set; }

        public bool ContainsKey( string key )
        {
            // A key counts as present exactly when the element indexer returns a non-null element
            // for it.
            return LayerElements[ key ] != null;
        }

        public bool TryGetValue( string key, out FeatureMetaData value )
        {
            var elem = LayerElements[ key ];
            value = null;
            // Each successful lookup builds a fresh wrapper, so two lookups of the same key return
            // distinct objects over the same element.
            if( elem != null ) value=new FeatureMetaData( elem, ToWgs );
            return elem != null;
        }

        public FeatureMetaData this[ string key ]
        {
            get
            {
                var elem = LayerElements[ key ];
                // Unlike a standard Dictionary, a missing key yields null here instead of
                // throwing.
                if( elem != null ) return new FeatureMetaData( elem, ToWgs );
                return null;
            }
        }

        public IEnumerable<string> Keys
        {
            get
            {
                foreach( ILayerElement elem in LayerElements )
                {
                    // Keys come from the element's Key via ToString, the same text
                    // FeatureMetaData.Key reports.
                    yield return elem.Key.ToString();
                }
            }
        }

        public IEnumerable<FeatureMetaData> Values
        {
            get
            {
                foreach( ILayerElement elem in LayerElements )
                {
                    // Lazy: wrappers are created only as the sequence is walked, and again on
                    // every new walk.
                    yield return new FeatureMetaData( elem, ToWgs );
                }
            }
        }

        public int Count { get { return (int)LayerElements.Count; } }


        /// <summary>
        /// Shared iterator behind both the generic and non-generic GetEnumerator, so each pairs the
        /// key text with a new wrapper in LayerElements order.
        /// </summary>
        IEnumerator<KeyValuePair<string, FeatureMetaData>> Enumerate()
        {
            foreach( ILayerElement elem in LayerElements )
            {
                yield return new KeyValuePair<string, FeatureMetaData>( elem.Key.ToString(), new FeatureMetaData( elem, ToWgs ) );
            }
        }

        public IEnumerator<KeyValuePair<string, FeatureMetaData>> GetEnumerator()
        {
            return Enumerate();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Enumerate();
        }

        #region Non-Supported API

        /// <summary>
        /// The contents mirror LayerElements only, so every mutating member here throws
        /// NotImplementedException.
        /// </summary>
        public void Add( string key, FeatureMetaData value )
        {
            throw new System.NotImplementedException();
        }

        public bool Remove( string key )
        {
            throw new System.NotImplementedException();
        }

        FeatureMetaData IDictionary<string, FeatureMetaData>.this[ string key ]
        {
            get
            {
                throw new System.NotImplementedException();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        ICollection<string> IDictionary<string, FeatureMetaData>.Keys
        {
            get { throw new System.NotImplementedException(); }
        }

        ICollection<FeatureMetaData> IDictionary<string, FeatureMetaData>.Values
        {
            get { throw new System.NotImplementedException(); }
        }

        public void Add( KeyValuePair<string, FeatureMetaData> item )
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }

        public bool Contains( KeyValuePair<string, FeatureMetaData> item )
        {
            throw new System.NotImplementedException();
        }

        public void CopyTo( KeyValuePair<string, FeatureMetaData>[] array, int arrayIndex )
        {
            throw new System.NotImplementedException();
        }

        public bool Remove( KeyValuePair<string, FeatureMetaData> item )
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Reports read-only, which agrees with the throwing mutators above.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        #endregion
    }
}
