/*
 * Carries the data for a request to supply drop-down values for one grid cell, named by table,
 * column and row index. The three identifiers are fixed in the constructor and are read-only. The
 * handler fills the list exposed by Values.
 */
#region Using directives

using System;
using System.Collections.Generic;

#endregion

namespace BriveVik.Easymap.Controls.GridControl
{
	#region Class QueryDropDownValuesEventArgs

	/// <summary>
	///		Summary description for QueryDropDownValuesEventArgs.
	/// </summary>
	public class QueryDropDownValuesEventArgs : EventArgs
	{
		#region Fields

		private string					tableName;
		private string					columnName;
		private int						rowIndex;
		/// <summary>
		/// Created empty with the instance and never replaced, so Values is never null and handlers
		/// can add to it directly.
		/// </summary>
		private List<string>			values = new List<string>();

		#endregion

		#region Properties

		public string TableName
		{
			get { return tableName; }
		}

		public string ColumnName
		{
			get { return columnName; }
		}

		public int RowIndex
		{
			get { return rowIndex; }
		}

		public List<string> Values
		{
			get { return values; }
		}

		#endregion
		
		#region Constructors

		public QueryDropDownValuesEventArgs(string tablename, string columnname, int rowindex)
		{
			columnName = columnname;
			tableName = tablename;
			rowIndex = rowindex;
		}

		#endregion
	}

	#endregion
}
