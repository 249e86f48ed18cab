using BriveVik.Data.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace System {

	public static class EMColumnsEnumeratorExtensionMethods {
		/// <summary>
		/// Returns all visible columns
		/// </summary>
		/// <param name="ds"></param>
		/// <returns></returns>
		public static IEnumerable<Column> VisibleColumns(this IDataSource ds) {
			if (ds != null)
				return ds.Columns.Where(c => !c.Hidden);
			// A null source gives an empty sequence instead of throwing.
			return new Column[0];
		}

		/// <summary>
		/// Returns the convertible columns
		/// </summary>
		/// <param name="ds"></param>
		/// <returns></returns>
		public static IEnumerable<Column> VisibleConvertibleColumns(this IDataSource ds) {
			// Only columns whose data type matches IConvertible are kept.
			return VisibleColumns(ds).Where(c => BriveVik.Common.ComponentModel.LTComponentHelper.MatchType(c.DataType, typeof(IConvertible)));
		}

		/// <summary>
		/// Returns true if the column has (unique) values
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static bool HasUniqueValues(this Column c) {
			return DataAnalysisHelper.IsUnique<object>(c);
		}

		/// <summary>
		/// Returns the convertible columns
		/// </summary>
		/// <param name="ds"></param>
		/// <returns></returns>
		public static IEnumerable<Column> VisibleConvertibleUniqueColumns(this IDataSource ds) {
			// The uniqueness check reads column data, so the result is materialized with ToArray
			// to run it once per column.
			return VisibleConvertibleColumns(ds).Where(c => c.HasUniqueValues()).ToArray();
		}

	}
}
