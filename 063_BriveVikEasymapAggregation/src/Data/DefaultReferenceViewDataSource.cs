using System;
using System.Xml.Serialization;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Reflection;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.List;
using BriveVik.Data.Common.Specialized;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Maps.Aggregation.AggregateData;


namespace BriveVik.Easymap.Aggregation.Data
{
    /// <summary>
    /// Datenquelle, zur Verbindung mit einer Referenzdaten-Datenquelle.
    /// </summary>
    public class DefaultReferenceViewDataSource : EMDependentDataSource, IAggregationStructuralDataSource
    {
        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public DefaultReferenceViewDataSource()
        {
        }

        /// <summary>
        /// Erzeugt eine Datenquelle zur Verbindung mit einer Referenzdaten-Datenquelle.
        /// </summary>
        /// <param name="innerSource">Datenquelle.</param>
        /// <param name="autoGenerateColumns"><see cref="AGenericBindingSource.AutoGenerateColumns"/>.</param>
        public DefaultReferenceViewDataSource(
            DataSource innerSource,
            Boolean autoGenerateColumns
        )
            : base(innerSource, autoGenerateColumns)
        {
        }
    }
}
