/*
 * Gives two ITabularData tables. One reads a DataGridView live, with its visible columns ordered
 * as displayed and cells as formatted text. The other holds a fixed array of texts.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.ClipboardSupport
{
	/// <summary>
	/// The visible columns and the rows of a DataGridView as ITabularData; cells give their
	/// formatted value. The new-row placeholder is left out.
	/// </summary>
	public class DataGridViewTabularData : ITabularData
		{
		private readonly System.Windows.Forms.DataGridView m_dgv;
		private readonly DataGridViewColumn[] m_columns;

		public DataGridViewTabularData(System.Windows.Forms.DataGridView dgv)
			{
			m_dgv = dgv;
			var cols = new System.Collections.Generic.List<DataGridViewColumn>();
			foreach (DataGridViewColumn c in dgv.Columns)
				{
				if (c.Visible)
					cols.Add(c);
				}
			// Sorting by DisplayIndex puts the columns in the order the user sees, which can
			// differ from their order in the Columns collection.
			cols.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
			m_columns = cols.ToArray();
			}

		public int ColumnCount => m_columns.Length;

		/// <summary>
		/// With AllowUserToAddRows the grid counts its placeholder row last, so a grid reporting 5
		/// rows gives 4 here.
		/// </summary>
		public int RowCount => m_dgv.AllowUserToAddRows ? m_dgv.RowCount - 1 : m_dgv.RowCount;

		public string GetColumnName(int col)
			{
			return m_columns[col].HeaderText;
			}

		public string GetValue(int row, int col)
			{
			// m_columns[col].Index maps a display position back to the grid's own column index; a
			// column shown first may have Index 2.
			object v = m_dgv.Rows[row].Cells[m_columns[col].Index].FormattedValue;
			return v?.ToString();
			}
		}

	/// <summary>
	/// Fixed-size table of texts that is filled with SetValue.
	/// </summary>
	public class DefaultTabularData : ITabularData
		{
		private readonly string[] m_columnNames;
		private readonly string[,] m_values;

		public DefaultTabularData(int rowCount, int columnCount, string[] columnNames)
			{
			m_columnNames = columnNames;
			// Both sizes are fixed here, and every cell reads null until SetValue fills it.
			m_values = new string[rowCount, columnCount];
			}

		public int ColumnCount => m_values.GetLength(1);

		public int RowCount => m_values.GetLength(0);

		public string GetColumnName(int col)
			{
			// A null names array or a column past its end gives null instead of throwing.
			return m_columnNames != null && col < m_columnNames.Length ? m_columnNames[col] : null;
			}

		public string GetValue(int row, int col)
			{
			return m_values[row, col];
			}

		public void SetValue(int row, int col, string value)
			{
			m_values[row, col] = value;
			}
		}
	}
