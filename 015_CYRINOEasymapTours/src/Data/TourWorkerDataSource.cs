/*
 * Joins an aggregated employee data source with the customer data source named in the tour
 * settings, matching the employee key column to the customer reference column in left-inner mode.
 * It keeps the settings and the document so it can build TourDataRow filter rows over the joined
 * result.
 */
using CYRINO.Easymap.Tours.Internal;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;

namespace CYRINO.Easymap.Tours.Data
{
    internal class TourWorkerDataSource : JoinedDataSource
    {


        #region Fields

        private readonly TourPlanSettings _Settings;
        private readonly EMDocument _Document;

        #endregion

        #region Constructors

        /// <summary>
        /// The customer source and both join column names come from settings, so they must be set
        /// before construction.
        /// </summary>
        public TourWorkerDataSource(TourPlanSettings settings,
                                    AggregatedDataSource aggregatedEmployeeDataSource,
                                    EMDocument doc) 
            : base(aggregatedEmployeeDataSource,
                   settings.CustomerDataSource,
                   settings.EmployeeKeyColumnName,
                   settings.CustomerReferenceColumnName,
                   JoinMode.LeftInner)
        {
            this._Settings = settings;
            this._Document = doc;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returning true makes the base prefix column captions with their table caption, which
        /// tells apart same-named employee and customer columns.
        /// </summary>
        protected override bool AppendTableCaptionToColumnCaption
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each call returns a new row built from this source's settings and document.
        /// </summary>
        public TourDataRow CreateFilterRow()
        {
            return new TourDataRow(this._Settings, this._Document, this);
        }

        #endregion


    }
}
