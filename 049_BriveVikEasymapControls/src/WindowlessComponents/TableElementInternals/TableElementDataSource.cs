/*
 * Grid data source that creates its columns as TableElementColumn through
 * TableElementColumnGenerator. It resets itself when a row's visibility changes while the filter
 * refers to visibility.
 */
using System.Linq;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.RowState;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.List;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Controls.WindowlessComponents.TableElementInternals
{
    class TableElementDataSource : GridViewDataSource
    {
        private TableElementColumnGenerator m_colGen = new TableElementColumnGenerator();

        public TableElementDataSource()
        {
            Init();
        }
        public TableElementDataSource(object innerDataSource, bool autogenerateColumns)
            : base(innerDataSource, autogenerateColumns)
        {
            Init();
        }

        private void Init()
        {
            TraceHelper.Assert(SyncInnerProperties, false);
        }

        public override ColumnGenerator GetColumnGenerator()
        {
            return m_colGen;
        }

        /// <summary>
        /// A filter on row visibility can change which rows pass when a row becomes visible or
        /// hidden. The base handler alone does not re-evaluate that, so Reset is called.
        /// </summary>
        protected override void OnInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
        {
            base.OnInnerListExtendedChanged(sender, e);

            if (IsInseldarstellungChange(e))
            {
                Reset();
            }
        }

        /// <summary>
        /// True only for a RowStateChanged event of type VisibleChanged while the filter text
        /// contains "Visible"; a null filter or a filter on other fields never triggers a reset.
        /// </summary>
        private bool IsInseldarstellungChange(ExtendedListChangedEventArgs e)
        {
            if (e.ExtendedListChangedType != ExtendedListChangedType.RowStateChanged) return false;
            if (FilterExpression == null) return false;
            if (!FilterExpression.Contains(nameof(FilterRow.Visible))) return false;
            RowStateExtendedListChangedEventArgs r = (RowStateExtendedListChangedEventArgs)e;
            return r.ChangeType == RowStateChangedType.VisibleChanged;
        }
    }
}
