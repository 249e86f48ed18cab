using C1.Win.C1FlexGrid;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Maps.Aggregation.Physical;
using System.Diagnostics.CodeAnalysis;
using BriveVik.Data.Aggregation;
using BriveVik.Common.Reflection;
using BriveVik.Data.Common.Specialized;


namespace BriveVik.Easymap.Aggregation.Data
{
    #region AggEMDataSource, *Hidden*
    /// <summary>
    /// AggEMDataSource ist marker fuer eine DatenQuelle und kann auch mit Hidden eingesetzt werden.
    /// </summary>
    public class AggEMDataSource : EMDataSource, IAggregationStructuralDataSource
    {
        #region Constructors

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public AggEMDataSource()
        {
        }
        #endregion
    }

    /// <summary>
    /// Im Baum verborgene <see cref="AggEMDataSource"/>.
    /// </summary>
    [HideNode]
    public class AggEMHiddenDataSource : AggEMDataSource
    {
        /// <summary>
        /// Adds no behaviour. The type exists so that HideNode hides this source in the tree while
        /// keeping AggEMDataSource behaviour.
        /// </summary>
        public AggEMHiddenDataSource()
        {
        }
    }

    /// <summary>
    /// Datenquelle zur Verbindung mit einer Datenquelle, deren Eigenschaften übernommen werden.
    /// </summary>
    public class AggBindableDataSource
        : EMDependentDataSource, IAggregationStructuralDataSource
    {
        public AggBindableDataSource()
        {
            // Unlike AggDependentDataSource, this type turns SyncInnerProperties on in both
            // constructors, so properties are taken over from the inner source by default.
            this.SyncInnerProperties = true;    
        }

        public AggBindableDataSource(
            object innerSource, 
            bool autoGenerateColumns
        )
            : base(innerSource, autoGenerateColumns)
        {
            // Set after the base constructor has run, so it overrides any value the base assigned.
            this.SyncInnerProperties = true;

        }
    }

    #endregion
}
