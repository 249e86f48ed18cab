using System.Windows.Forms;


using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;

using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Columns;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Common.Columns.Reference;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Easymap.Aggregation.Data.CalculatedData;
using BriveVik.Data.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.App.UpgradeWizard;


namespace BriveVik.Easymap.Aggregation.Data
{
    #region AggReferenceWrapperDataSource
    /// <summary>
    /// Datenquelle für Referenzdaten.
    /// </summary>
    [HideNode]
    public class AggReferenceWrapperDataSource : AggDependentDataSource
    {
        #region Constructors

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public AggReferenceWrapperDataSource()
        {
        }

        /// <param name="innerSource">Datenquelle der Referenzdaten.</param>
        /// <param name="autoGenerateColumns">Ob die <see cref="Column"/>s automatisch
        /// gesetzt werden.</param>
        public AggReferenceWrapperDataSource(object innerSource, bool autoGenerateColumns)
            : base(innerSource, autoGenerateColumns)
        {
        }
        #endregion
    }
    #endregion


    #region AggPropertyStoreWrapperDataSource


    /// <summary>
    /// Im Baum verborgene Datenquelle zur Verbindung mit einem Eigenschaftsspeicher.
    /// </summary>
    [HideNode]
    public class AggPropertyStoreWrapperDataSource : AggDependentDataSource
    {
        #region Constructors

        /// <summary>
        /// Ohne spezielle Bedeutung.
        /// </summary>
        public AggPropertyStoreWrapperDataSource()
        {

        }

        /// <param name="innerSource"><see cref="AggDependentDataSource()"/>.</param>
        /// <param name="autoGenerateColumns"><see cref="AggDependentDataSource()"/>.</param>
        public AggPropertyStoreWrapperDataSource(object innerSource, bool autoGenerateColumns)
            : base(innerSource, autoGenerateColumns)
        {
        }
        #endregion

    }
    #endregion
}
