/*
 * Copies a DataTable's schema and current row values into a new table. Because a column with an
 * Expression is read-only, Copy first clears all expressions on the clone with
 * DataTableCopyState.Save, loads the rows, and then puts the expressions back with Restore so
 * those columns are computed again.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace BriveVik.Data.Helper
{
	/// <summary>
	/// 
	/// </summary>
	public static class DataTableHelper
	{
		public sealed class DataTableCopyState
		{
			List<string> m_Expressions = new List<string>();
			
			private DataTableCopyState() { }

			/// <summary>
			/// 
			/// </summary>
			public static DataTableCopyState Save(DataTable table)
			{
				if (table == null)
				{
					throw new ArgumentNullException("table");
				}

				DataTableCopyState copyState = new DataTableCopyState();
				foreach (DataColumn col in table.Columns)
				{
					// Expressions are recorded by position, so Restore needs the table to have the
					// same columns in the same order.
					copyState.m_Expressions.Add(col.Expression);
					col.Expression = string.Empty;
				}
				return copyState;
			}

			/// <summary>
			/// 
			/// </summary>
			public static void Restore(DataTable table, DataTableCopyState state)
			{
				if (table == null)
				{
					throw new ArgumentNullException("table");
				}
				if (state == null)
				{
					throw new ArgumentNullException("state");
				}

				for (int i = 0; i < table.Columns.Count; i++)
				{
					// Empty entries are skipped, so columns that had no expression stay as they
					// are.
					if (!string.IsNullOrEmpty(state.m_Expressions[i]))
					{
						table.Columns[i].Expression = state.m_Expressions[i];
					}
				}
			}
		}


		/// <summary>
        /// 
        /// </summary>
        public static DataTable Copy(DataTable table)
        {
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			DataTable dst = table.Clone();
			DataTableCopyState state = DataTableCopyState.Save(dst);

			dst.BeginLoadData();
			try
			{
				foreach (DataRow dr in table.Rows)
				{
					// Deleted rows are skipped because their current values cannot be read through
					// ItemArray.
					if (dr.RowState != DataRowState.Deleted && dr.RowState != DataRowState.Detached)
                    {
                        // DataRow is not deleted so it can be copied
                        dst.LoadDataRow(dr.ItemArray, LoadOption.PreserveChanges);
                    }
				}
			}
			finally
			{
				// EndLoadData runs even if loading fails, turning notifications, indexes and
				// constraint checks back on; constraint violations among the loaded rows are
				// raised here.
				dst.EndLoadData();
			}
			DataTableCopyState.Restore(dst, state);
            return dst;
        }
	}
}
