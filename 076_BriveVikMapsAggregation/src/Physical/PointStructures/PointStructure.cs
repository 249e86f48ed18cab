/*
 * Adds three things to PointStructureBase: a table view of the points created on first use, change
 * notifications and disposal tracking. GetList builds a PointStructureDataSource once through the
 * overridable factory and then returns the same instance. DataSource and the explicit IListSource
 * members both go through GetList. Setting Name, Caption or Deleted to a different value raises
 * Changed with the matching category, while assigning an equal value raises nothing. Dispose runs
 * the base disposal first and then raises Disposed once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Physical.Data;

namespace BriveVik.Maps.Aggregation.Physical.PointStructures
{
    /// <summary>
    /// Punktstruktur des Dokuments; ihre Punkte stehen auch als Tabelle (<see cref="PointStructureDataSource"/>)
    /// zur Verfügung.
    /// </summary>
    public class PointStructure : PointStructureBase, IListSource, ILTComponent
    {
        /// <summary>
        /// Stays null until the first GetList call. IsDataSourceCreated tests it, so a subclass can
        /// check for the table without forcing it to be created.
        /// </summary>
        private PointStructureDataSource m_dataSource;

        public PointStructure()
        {
        }

        /// <summary>
        /// Objekt (Tabelle), aus dem die Punkte der Struktur stammen
        /// </summary>
        public object DataSourceProvider { get; set; }

        /// <summary>
        /// Schlüsselspalte der Tabelle der Punkte
        /// </summary>
        public string KeyColumnName { get; set; }

        /// <summary>
        /// Begrenzung des Gebiets, in dem Punkte platziert werden dürfen (in <see cref="PointStructureBase.ProjectionSettings"/>)
        /// </summary>
        public PolyPolygonF Begrenzung { get; set; }

        /// <summary>
        /// Tabelle der Punkte (wird beim ersten Zugriff erzeugt)
        /// </summary>
        public IDataSource DataSource
        {
            get { return GetList(); }
        }

        /// <summary>
        /// <see langword="true"/>, sobald die Tabelle der Punkte erzeugt wurde
        /// </summary>
        protected bool IsDataSourceCreated()
        {
            return m_dataSource != null;
        }

        /// <summary>
        /// Subclasses override this to supply a specialised table. GetList calls it only while no
        /// table exists yet.
        /// </summary>
        protected virtual PointStructureDataSource CreatePointStructureDataSource()
        {
            return new PointStructureDataSource(this);
        }

        public IDataSource GetList()
        {
            if (m_dataSource == null)
                m_dataSource = CreatePointStructureDataSource();
            return m_dataSource;
        }

        #region ILTComponent

        public event LTComponentChangedEventHandler Changed;

        public event EventHandler Disposed;

        public override string Name
        {
            get { return base.Name; }
            set
            {
                // Returning early on an equal value means listeners see NameChanged only for a
                // real change. Caption and Deleted follow the same pattern.
                if (base.Name == value)
                    return;
                base.Name = value;
                OnChanged(ChangeCategory.NameChanged);
            }
        }

        public override string Caption
        {
            get { return base.Caption; }
            set
            {
                if (base.Caption == value)
                    return;
                base.Caption = value;
                OnChanged(ChangeCategory.CaptionChanged);
            }
        }

        /// <summary>
        /// A deleted flag raised through Changed. Nothing in this class removes or hides points
        /// when it is set.
        /// </summary>
        bool m_deleted;

        public bool Deleted
        {
            get { return m_deleted; }
            set
            {
                if (m_deleted == value)
                    return;
                m_deleted = value;
                OnChanged(ChangeCategory.DeleteStateChanged);
            }
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Handlers run synchronously on the caller's thread, and no event args are allocated when
        /// nobody is subscribed.
        /// </summary>
        protected virtual void OnChanged(ChangeCategory category)
        {
            if (Changed != null)
                Changed(this, new LTComponentChangedEventArgs(category));
        }

        public override void Dispose()
        {
            // Repeated calls stop here, so the base disposal and the Disposed event happen only
            // once.
            if (IsDisposed)
                return;
            // The base disposal runs first: it raises ReadyStateChanged (Ready is then false) and
            // drops the base subscribers before IsDisposed is set and Disposed fires.
            base.Dispose();
            IsDisposed = true;
            if (Disposed != null)
                Disposed(this, EventArgs.Empty);
        }

        #endregion

        bool IListSource.ContainsListCollection
        {
            // The list holds the point rows themselves, not a set of further lists.
            get { return false; }
        }

        IList IListSource.GetList()
        {
            // Uses "as", so this returns null if the data source does not implement IList.
            return GetList() as IList;
        }
    }
}
