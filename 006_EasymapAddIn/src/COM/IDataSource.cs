/*
 * Gives late-bound access to a data source's columns, rows, read-only and edit permission flags,
 * and its row lookup methods.
 */
using Easymap.AddIn.Common;

namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IDataSource
	{

		#region LTComponent
		string Name{get;set;}
		string Caption{get;set;}
		Common.LTComponentCollection Items{get;}
		bool Deleted{get;}
		#endregion

		#region DataSource

		Data.ColumnCollection Columns{get;}
		Data.RowCollection Rows{get;}
		bool ReadOnly{get;}
		bool AllowNew{get;}
		bool AllowEdit{get;}
		bool AllowRemove{get;}

		/// <summary>
		/// Find and FindKey each return a single int, while FindAny, FindAnyKey and FilterAny
		/// return int arrays and can therefore report several results.
		/// </summary>
		int Find(string columnName,object value);


		int[] FindAny(string columnName,object key);
		int FindKey(string columnName,object value);
		int[] FindAnyKey(string columnName,object key);
		int[] FilterAny(string filterExpression);

		#endregion
	}
}
