using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Drawing;
using BriveVik.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Maps.Providers.Data.Indices
{
    /// <summary>
    /// <see cref="IIndex"/> auf der Basis einer Autotree-Spatialstruktur <see cref="M2DTree"/> für Datasets, bei denen die Erfassungsadressen Punkte sind.
    /// </summary>
    public abstract partial class SpatialIndexForPoints : IIndex, IDisposable
    {
        #region Erstellung und Verwaltung
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="dataSource">Die zu indizierende Datenquelle sollte selbst einen Index zur Feststellung von ItemChanged/ItemRemoved möglichst schnell unterstützen
        /// bzw. das Ereignis ItemChanged zur Verfügung stellen.
        /// </param>
        public SpatialIndexForPoints(string name, IBindingList dataSource)
        {
            // InitDataSource is expected to set DataSource, which GetEntry and index creation
            // read.
            InitDataSource(dataSource);

            Name = name;
        }

        public IBindingList DataSource { get; private set; }

        /// <summary>
        /// <see cref="IIndex.Name"/>
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// <see cref="IIndex.Enabled"/>
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// <see cref="IIndex.IndexCreationInProgress"/>
        /// </summary>
        public bool IndexCreationInProgress { get; private set; }

        /// <summary>
        /// <see cref="IIndex.SetDirty"/>
        /// </summary> 
        public void SetDirty(IndexInvalidationArgs ia)
        {
            IsDirty = true;
        }

        /// <summary>
        /// <see cref="IIndex.Invalidate"/>
        /// </summary>
        public bool Invalidate()
        {
            // Invalidation only drops the tree. It is rebuilt lazily on the next search through
            // EnsureValid.
            if (Enabled && IsDirty && !IndexCreationInProgress)
            {
                PointTree = null;
                IsDirty = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gibt an, ob die Indexdaten noch aktuell sind.
        /// </summary>
        public bool IsDirty
        {
            // A disabled index never reports itself as dirty.
            get { return Enabled && m_IsDirty; }
            protected set { m_IsDirty = value; }
        }

        /// <summary>
        /// Stellt sicher, dass ein gültiger Index vorliegt => PointTree ist != null
        /// <para/>
        /// Ist <see cref="IndexCreationInProgress"/> = true, so wird eine Exception geworfen
        /// und PointTree wird nicht neu erstellt.
        /// </summary>
        protected void EnsureValid()
        {
            // Throwing here stops a search from reading a partly built tree, for example when a
            // search is triggered from within GetPoint.
            if (IndexCreationInProgress)
            {
                throw new InvalidOperationException(@"Index creation in progress");
            }

            if (PointTree == null)
            {
                InternalCreateIndex();
            }
        }


        #endregion Erstellung und Verwaltung

        #region IIndex Members

        /// <summary>
        /// Key lookup and counting are not supported, and both always return 0. Only area searches
        /// are served.
        /// </summary>
        public int Count => 0;

        public int this[object key] => 0;

        private PointFEntry GetEntry(int rowIndex)
        {
            PointF pFProvider = GetPoint(DataSource[rowIndex]);

            // Rows without a point, where the point is empty, are left out of the tree.
            if (pFProvider.IsEmpty)
            {
                return null;
            }

            PointFEntry e = new PointFEntry
            {
                RowIndex = rowIndex,
                X = pFProvider.X,
                Y = pFProvider.Y
            };

            return e;
        }

        protected abstract PointF GetPoint(object row);

        protected abstract bool IsRelevantColumn(string column);

        protected void InternalCreateIndex()
        {
            int tickCountStart = Environment.TickCount;
            // The tree is assigned before it is filled. If filling throws, the tree is dropped so the
            // next search rebuilds it, and the dirty flag is still cleared.
            PointTree = new M2DTree();
            IndexCreationInProgress = true;
            // The capacity is preset to the row count, since at most one entry is made per row.
            List<PointFEntry> koordliste = new List<PointFEntry>(DataSource.Count);
            try
            {
                for (int i = 0; i < DataSource.Count; i++)
                {
                    PointFEntry entry = GetEntry(i);
                    if (entry != null)
                    {
                        koordliste.Add(entry);
                    }
                }
                PointTree.insertRange(koordliste);
             }
            catch
            {
                PointTree = null;
                throw;
            }
            finally
            {
                IndexCreationInProgress = false;
                IsDirty = false;
            }
        }




        /// <summary>
        /// Changes of the current row, and changes to columns without spatial relevance, never
        /// affect the points.
        /// </summary>
        private bool CanIgnore(ExtendedListChangedEventArgs e)
        {
            if (e.ExtendedListChangedType == ExtendedListChangedType.CurrentChanged ||
                e.ExtendedListChangedType == ExtendedListChangedType.CurrentChanging)
            {
                return true;
            }

            if (e.PropertyDescriptor != null && !IsRelevantColumn(e.PropertyDescriptor.Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Not-Event-Handler des DataSource.ExtendedListChanged-Ereignisses.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExtendedSimpleIndex_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e)
        {
            // Single additions at the end are inserted into the existing tree. Every other relevant change
            // marks the whole index dirty.
            if (e.ExtendedListChangedType == ExtendedListChangedType.ItemAdding)
            {
                m_InItemAdded = true;
            }
            else if (e.ExtendedListChangedType == ExtendedListChangedType.ItemAdded)
            {
                OnItemAdded(sender, e);
            }
            else if (e.ExtendedListChangedType == ExtendedListChangedType.ItemAddedCompleted)
            {
                m_InItemAdded = false;
            }
            else
            {
                if (CanIgnore(e))
                {
                    return;
                }

                //z.Z. wird einfach alles gelöscht, da kein richtiger Index verwendet wird.
                SetDirty(IndexInvalidationArgs.Empty);

            }
        }

        protected virtual void OnBeforeItemChanged(object sender, ExtendedListChangedEventArgs e)
        {
            m_OldValue = e.OldValue;
            m_NewValue = e.NewValue;
        }

        protected virtual void OnItemAdded(object sender, ExtendedListChangedEventArgs e)
        {
            // Before the first build there is no tree to update, because the next search builds it
            // in full.
            if (PointTree == null || e.RowIndex < 0)
            {
                return;
            }

            // A row inserted before the end shifts later row indices, so the tree is rebuilt.
            if (e.RowIndex < DataSource.Count - 1)
            {
                PointTree = null;
                return;
            }

            PointFEntry entry = GetEntry(e.RowIndex);
            if (entry != null)
            {
                PointTree.insert(entry);
            }
        }
        #endregion

        #region Suche
        /// <returns>Alle Objekte im Suchbereich.</returns>
        public SearchResults GetAll(RectangleF searchRectangle)
        {
            EnsureValid();

            try
            {
                // Any failure in the tree query yields null instead of an exception, so callers
                // must handle null.
                var r = PointTree.getPointsInRect(searchRectangle).Cast<PointFEntry>().Select(_e => _e.RowIndex).ToArray();
                return new SearchResults(searchRectangle, r);
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Support

        #region PointFEntry

        private class PointFEntry : IPointF
        {
            public int RowIndex { get; set; }

            public float Y { get; set; }

            public float X { get; set; }
         }
        #endregion PointFEntry

        /// <summary>
        /// Die aufzubauende AutotTree-Struktur, die die Adressen <see cref="PointF"/> verwaltet.
        /// </summary>
        private M2DTree PointTree { get; set; }

        #endregion

        protected bool m_InItemChanged;
        protected bool m_InItemAdded;

        /// <summary>
        /// Eigentlich nur zu Fehlersuchzwecken während der Testphase.
        /// </summary>
        protected object m_OldValue;
        protected object m_NewValue;

        private bool m_IsDirty;
    }
}
