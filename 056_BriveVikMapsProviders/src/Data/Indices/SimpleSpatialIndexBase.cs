/*
 * Gives derived indices a spatial ISimpleIndex once they supply an element count, a spatial
 * element per position and a query source. Enumeration creates on the fly one GroupingElement per
 * position, each holding that position as its single row. GetAll turns a key into an
 * ISpatialElement and runs a touch search against the query source, which is created on first use
 * and cached. Invalidate runs InternalUpdateIndex only when the index is enabled, dirty and not
 * already updating.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BriveVik.Common.Spatial;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.Data.Indices.Impementation;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.Data.Indices
{
    /// <summary>
    /// Vereinfachte Basis-Implementierung des <see cref="ISimpleIndex"/> Interfaces für einen räumlichen Index.
    /// <para/>
    /// Besonderheit:
    /// <para/>
    /// Es reicht eine Methode um die Anzahl an Elementen zu ermitteln und eine um für eine ID den Schlüsselwert zu erstellen.
    /// <para/>
    /// Die Verwaltung der <see cref="ISpatialElement"/> Objekte erfolgt dann automatisch.
    /// </summary>
    public abstract class SimpleSpatialIndexBase : ISimpleIndex, IIsColumnUniqueSupport
    {
        /// <summary>
        /// Counts nested updates so that Invalidate called again from InternalUpdateIndex does not
        /// start a second update.
        /// </summary>
        private int _updatatingIndex;

        public SimpleSpatialIndexBase(string name)
        {
            Name = name;
        }

        public SimpleSpatialIndexBase(string name, DataSourceBase dataSource)
        {
            Name = name;
            DataSource = dataSource;
        }


        public string Name { get; set; }

        public bool Enabled { get; set; }

        public bool IsDirty { get; private set; }

        /// <summary>
        /// The invalidation arguments are ignored; any call marks the whole index dirty.
        /// </summary>
        public void SetDirty(IndexInvalidationArgs ia)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Vom <see cref="Invalidate"/> - Aufruf "umschlossene" Methode, die von den abgeleiteten Klassen zu überschreiben ist.
        /// </summary>
        protected virtual void InternalUpdateIndex()
        {
        }

        /// <summary>
        /// If InternalUpdateIndex throws, the finally block restores the counter but IsDirty stays
        /// true and the exception reaches the caller, so the next Invalidate retries.
        /// </summary>
        public bool Invalidate()
        {
            if (Enabled && IsDirty && _updatatingIndex == 0)
            {
                _updatatingIndex++;
                try
                {
                    InternalUpdateIndex();
                }
                finally
                {
                    _updatatingIndex--;
                }

                IsDirty = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Recomputed from GetCount on every access.
        /// </summary>
        public int Count => GetCount();

        public int this[object key] => KeyToIndex(key);

        public IEnumerator GetEnumerator()
        {
            // Uses the explicit generic enumerator, so both forms yield the same elements.
            return ((IEnumerable<GroupingElement>)this).GetEnumerator();
        }

        public GroupingElement GetAll(object key)
        {
            if (key == null || key.IsNullOrDBNullOrEmptyString())
            {
                return null;
            }

            // A LatLng is wrapped as a point element whose X is the longitude and Y the latitude.
            if (key is LatLng temp)
            {
                key = new LatLonSpatialElement(temp);
            }

            ISpatialElement spatialElement = key as ISpatialElement;
            if (spatialElement == null)
            {
                throw new ArgumentException($@"Argument vom Typ {key.GetType().Name} nicht unterstützt.", nameof(key));
            }

            var impl = new TouchImplementation();
            return impl.GetTouching(SpatialQuerySource, spatialElement);
        }

        #region Support
        public DataSourceBase DataSource
        {
            get => _dataSource;
            set => _dataSource = value;
        }

        /// <summary>
        /// Gibt die Anzangl der zu indizierenden Werte zurück.
        /// </summary>
        /// <returns></returns>
        protected abstract int GetCount();


        /// <summary>
        /// Erstellt für die angegebene ID Schlüsselwerte.
        /// </summary>       
        protected abstract ISpatialElement CreateSpatialElement(int n);

        /// <summary>
        /// A null key gives -1; any other key must be an ISpatialElement, and its own Index is
        /// returned without searching the index.
        /// </summary>
        protected virtual int KeyToIndex(object key)
        {
            if (key == null)
            {
                return -1;
            }

            ISpatialElement se = key as ISpatialElement;
            if (se == null)
            {
                throw new ArgumentException("Erwartet: Objekt vom Typ ISpatialElement.");
            }
            return se.Index;
        }


        IEnumerator<GroupingElement> IEnumerable<GroupingElement>.GetEnumerator()
        {
            // GetCount is re-evaluated on each step, and each element is created anew rather than
            // stored.
            for (int i = 0; i < GetCount(); i++)
            {
                // Each group has the spatial element as key and only its position as value; for i
                // = 2 the values are {2}.
                yield return GroupingElement.Create(CreateSpatialElement(i), new int[] { i });
            }
        }


        /// <summary>
        /// Reports every column as unique unless a derived class overrides it.
        /// </summary>
        protected virtual bool InternalIsIsColumnUnique(bool ignoreDBNull)
        {
            return true;
        }

        private DataSourceBase _dataSource;
        #endregion Support

        #region Spatial support
        bool IIsColumnUniqueSupport.IsColumnUnique(bool ignoreDBNull)
        {
            return InternalIsIsColumnUnique(ignoreDBNull);
        }

        protected abstract ISpatialQuerySource CreateSpatialQuerySource();

        /// <summary>
        /// Created once and reused; if the factory returns null, the field stays null and
        /// InvalidOperationException is thrown, so the next access calls the factory again.
        /// </summary>
        protected ISpatialQuerySource SpatialQuerySource
        {
            get
            {
                if (_spatialQuerySource != null)
                {
                    return _spatialQuerySource;
                }

                _spatialQuerySource = CreateSpatialQuerySource();
                if (_spatialQuerySource == null)
                {
                    throw new InvalidOperationException();
                }

                return _spatialQuerySource;
            }
        }


        private ISpatialQuerySource _spatialQuerySource;
        #endregion spatial support
    }
}
