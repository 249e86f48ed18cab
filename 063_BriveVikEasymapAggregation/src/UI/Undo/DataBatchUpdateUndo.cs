/*
 * Undo step that puts the data sources behind an aggregation structure into batch-update mode and
 * takes them out again. The disable hook calls BeginDataBatchUpdate and the enable hook calls
 * EndDataBatchUpdate. Each call goes to the structure's reference when it is a ready
 * DataSourceReference, and to its district property store when that is a ready
 * DataSourceBasedDistrictDataProvider.
 */
using BriveVik.Undo.Special;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Undo;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.AggregateData;

namespace BriveVik.Easymap.Aggregation.UI.Undo
{
    class DataBatchUpdateUndo : AutoSyncUndo
    {
        AggregationStructure m_ast;

        public DataBatchUpdateUndo(AggregationStructure ast, AutoSyncUndo.Mode mode, string actionID)
            : base(mode, actionID)
        {
            m_ast = ast;
        }

        protected override string GetUndoName()
        {
            return "Daten in den Batch-Update Modus versetzen";
        }

        protected override void DiasableAutoSync()
        {
            // Each source is checked on its own. For example, a reference of another type next to
            // a ready district store starts a batch on the store only.
            DataSourceReference drefObserve = m_ast.Reference as DataSourceReference;

            if (drefObserve != null && drefObserve.Ready)
                drefObserve.DataSource.BeginDataBatchUpdate();

            DataSourceBasedDistrictDataProvider dsDistProp = m_ast.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;

            if (dsDistProp != null && dsDistProp.Ready)
                dsDistProp.DataSource.BeginDataBatchUpdate();
        }

        protected override void EnableAutoSync()
        {
            // Types and Ready are checked again here instead of being remembered from the disable
            // hook. EndDataBatchUpdate therefore reaches only the sources that are ready at this
            // moment.
            DataSourceReference dref = m_ast.Reference as DataSourceReference;

            if (dref != null && dref.Ready)
                dref.DataSource.EndDataBatchUpdate();


            // Same order as the disable hook: the reference first, then the district store.
            DataSourceBasedDistrictDataProvider dsDistProp = m_ast.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;

            if (dsDistProp != null && dsDistProp.Ready)
                dsDistProp.DataSource.EndDataBatchUpdate();
        }

        public override void Dispose()
        {
            m_ast = null;
        }
    }
}
