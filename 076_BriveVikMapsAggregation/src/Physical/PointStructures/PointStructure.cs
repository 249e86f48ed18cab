using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using BriveVik.Data.Common;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Physical.Data;

namespace BriveVik.Maps.Aggregation.Physical.PointStructures
{
    /// <summary>
    /// Punktstruktur des Dokuments; ihre Punkte stehen auch als Tabelle (<see cref="PointStructureDataSource"/>)
    /// zur Verfügung.
    /// </summary>
    public class PointStructure : PointStructureBase, IListSource
    {
        private PointStructureDataSource m_dataSource;
        private readonly List<string> m_matchingDmxFiles = new List<string>();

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
        /// Dateinamen der Kartengrundlagen (.dmx), zu denen die Struktur passt
        /// </summary>
        public List<string> MatchingDmxFiles
        {
            get { return m_matchingDmxFiles; }
        }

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

        bool IListSource.ContainsListCollection
        {
            get { return false; }
        }

        IList IListSource.GetList()
        {
            return GetList() as IList;
        }
    }
}
