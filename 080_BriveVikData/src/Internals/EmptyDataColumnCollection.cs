/*
 * Supplies one shared, column-less DataColumnCollection, taken from a DataTable created once in
 * the static constructor.
 */
using System.Data;

namespace BriveVik.Data.Internals
{
	public static class EmptyDataColumnCollection
	{
		static DataColumnCollection s_empty;

		static EmptyDataColumnCollection()
		{
			DataTable dt = new DataTable();
			s_empty = dt.Columns;
		}

		public static DataColumnCollection EmptyCollection
		{
			get { return s_empty; }
		}

	}
}
