/*
 * Row-state column whose values come from the document's RowStateManager instead of an inner
 * column. The document is either passed in or looked up from the data source on first use and then
 * cached. The property descriptor hands out one reused EMRowState object. Before each get or set
 * it points CurrentRow at the requested component, so the object returned by GetValue reflects
 * whichever row was asked for last.
 */
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Columns.RowState;
using System;
using System.ComponentModel;

namespace BriveVik.Easymap.App.DataManager.EMRowState
{
    public class EMRowStateColumn : RowStateColumn
    {
        public EMRowStateColumn() : base(null)
        { }

        public EMRowStateColumn(DataSourceBase dataSource) : base(dataSource)
        {
            // The found document is discarded. This call only throws NotSupportedException when a
            // non-null data source offers no route to a document. Document stays null until
            // RowStateManager looks it up again.
            var x = RetrieveDoc(dataSource);
        }

        public EMRowStateColumn(Doc.EMDocument doc, DataSourceBase dataSource) : base(dataSource)
        {
            Document = doc;
        }

        /// <summary>
        /// There is no inner descriptor or inner column, because every state is read from and
        /// written to the RowStateManager.
        /// </summary>
        protected internal override System.ComponentModel.PropertyDescriptor InnerPropertyDescriptor => null;

        public override Column InnerColumn => null;

        public Doc.EMDocument Document { get; set; }

        /// <summary>
        /// The document is searched in this order: a data source exposing it directly, then a view
        /// whose View knows its view manager, then a data manager. Null input gives null, and any
        /// other data source throws.
        /// </summary>
        private static Doc.EMDocument RetrieveDoc(BriveVik.Data.Common.IDataSource ds)
        {
            if (ds == null) return null;
            if (ds is Factories.IEMDocumentProperty documentProperty) return documentProperty.Document;
            else if (ds is BriveVik.Data.Common.Views.IViewProperty viewProperty && viewProperty.View is IViewManagerProperty viewManagerProperty) return viewManagerProperty.ViewManager.Document;
            if (ds is IDataManagerProperty dataManagerProperty) return dataManagerProperty.DataManager.Document;
            throw new NotSupportedException("141514062012: Dokument ist über DataSource nicht erreichbar!");
        }

        /// <summary>
        /// A set Document wins. Otherwise the document is resolved from DataSource and cached, and
        /// a null result, for example when DataSource is null, throws.
        /// </summary>
        public RowStateManager RowStateManager
        {
            get
            {
                if (Document != null) return Document.RowStateManager;
                Document = RetrieveDoc(this.DataSource);
                if (Document == null) throw new NotSupportedException("141514062012: Dokument ist über DataSource nicht erreichbar!");
                return Document?.RowStateManager;
            }
        }

        protected override ColumnPropertyDescriptor CreatePropertyDescriptor()
        {
            return new EMRowStateColumnPropertyDescriptor(this);
        }

        protected class EMRowStateColumnPropertyDescriptor : ColumnPropertyDescriptor
        {
            private EMRowState _RowState;

            public EMRowStateColumnPropertyDescriptor(EMRowStateColumn column) : base(column, typeof(BriveVik.Data.Common.Columns.RowState.RowState))
            {
                _RowState = new EMRowState(this);
            }

            protected override object GetBaseComponent(object component)
            {
                // Any component that is not a DataSourceRow maps to null.
                var dataSourceRow = base.GetBaseComponent(component) as DataSourceRow;
                if (dataSourceRow == null) return null;
                return dataSourceRow;
            }

            public EMRowStateColumn RowStateColumn => (EMRowStateColumn)Column;

            /// <summary>
            /// The same EMRowState instance is returned for every row; it is only correct for the
            /// row set here until the next call.
            /// </summary>
            public override object GetValue(object component)
            {
                _RowState.CurrentRow = component;
                return _RowState;
            }

            public override void SetValue(object component, object value)
            {
                _RowState.CurrentRow = component;
                _RowState.SetRowState((RowStateValue)value);
            }

            protected class EMRowState : BriveVik.Data.Common.Columns.RowState.RowState
            {
                protected EMRowStateColumnPropertyDescriptor _PropertyDescriptor;

                public EMRowState(EMRowStateColumnPropertyDescriptor pd)
                { _PropertyDescriptor = pd; }

                /// <summary>
                /// The manager is queried with the column's data source and the current row, so the
                /// state is stored per data source and per row.
                /// </summary>
                public override RowStateValue GetRowState(RowStateType state)
                {
                    var rsm = _PropertyDescriptor.RowStateColumn.RowStateManager;
                    if (rsm == null) return null;
                    return rsm.GetRowState(_PropertyDescriptor.Column.DataSource, CurrentRow, state);
                }

                public override void SetRowState(RowStateValue value)
                {
                    var rsm = _PropertyDescriptor.RowStateColumn.RowStateManager;
                    if (rsm == null) return;
                    rsm.SetRowState(_PropertyDescriptor.Column.DataSource, CurrentRow, value);
                }
            }
        }
    }
}
