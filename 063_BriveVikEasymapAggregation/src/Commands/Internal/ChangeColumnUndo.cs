/*
 * Records one column addition or removal on a data source so that it can be reversed and
 * reapplied. Undo of a removal puts the column back at its recorded index, and undo of an addition
 * removes it again. Redo does the opposite in each case. The object must be created while the
 * column still belongs to its data source, which means before removing it or after inserting it.
 * Otherwise the constructor throws, because the data source and the index are both read from the
 * column.
 */
using BriveVik.Maps.Aggregation.Physical;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Data;
using BriveVik.Data.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Classify;
using System.Data;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;

using BriveVik.Common.Collections;
using BriveVik.Maps.Aggregation;
using BriveVik.Common.Conversion;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Common.Controls.ClipboardSupport;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Controls;
using BriveVik.Maps.Providers.Data;
using BriveVik.Data.Aggregation;
using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.Aggregation.UI;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.App.CalculatedData;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
    class ChangeColumnUndo : BriveVik.Undo.IUndo
    {
        public enum Actions
        {
            ColumnRemoved, ColumnAdded
        }

        /// <summary>
        /// The column and its data source are both held here, so the column can be removed or
        /// re-added without looking it up again.
        /// </summary>
        BriveVik.Data.Common.Column m_c;
        Actions m_action = Actions.ColumnAdded;
        int m_nIndex;
        DataSourceBase m_ds;

        public ChangeColumnUndo(BriveVik.Data.Common.Column column, Actions action)
        {
            if( column.DataSource == null)
            {
                throw new Exception("RemoveColumnUndo muss vor dem Entfernen bzw. nach dem Einfügen der Column angelegt werden.");
            }

            m_c = column;
            m_ds = column.DataSource;
            // The index is recorded so the insert below puts the column back at its position.
            m_nIndex = column.DataSource.Columns.IndexOf(column);
            m_action = action;
        }

        /// <summary>
        /// The column is taken out of the collection first and only then marked Deleted.
        /// </summary>
        void DoRemoveColumn()
        {
            m_ds.Columns.Remove(m_c);
            m_c.Deleted = true;
        }

        /// <summary>
        /// Deleted is cleared before the column goes back into the collection, which reverses the
        /// order used in DoRemoveColumn.
        /// </summary>
        void DoInsertColumn()
        {
            m_c.Deleted = false;
            m_ds.Columns.InsertAt(m_nIndex, m_c);
        }

        public void DoUndo()
        {
            switch( m_action)
            {
                case Actions.ColumnRemoved:
                    DoInsertColumn();
                    break;

                case Actions.ColumnAdded:
                    DoRemoveColumn();
                    break;
            }
        }

        public void DoRedo()
        {
            switch (m_action)
            {
                case Actions.ColumnRemoved:
                    DoRemoveColumn();
                    break;

                case Actions.ColumnAdded:
                    DoInsertColumn();
                    break;
            }
        }

        /// <summary>
        /// Drops both references. After this call DoUndo and DoRedo can no longer act on the
        /// column.
        /// </summary>
        public void Dispose()
        {
            m_c = null;
            m_ds = null;
        }
    }
}
