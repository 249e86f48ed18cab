/*
 * Adds a column listing for data sources: visible columns whose type matches IConvertible or is
 * exactly object, in GetOrdered order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Utilities;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
	public static class EMColumnsEnumeratorExtensionMethods2
	{
		/// <summary>
		/// Only object itself qualifies, not other non-convertible types.
		/// </summary>
		static bool FilterConvertibleOrObject(Type t)
		{
			return TypeHelpers.MatchType(t, typeof(IConvertible)) ||
				t == typeof(object);
		}

      public static IEnumerable<Column> VisibleConvertibleOrObjectColumns(this IDataSource ds)
		{
			return ds.VisibleColumns().
				Where(c => FilterConvertibleOrObject(c.DataType)).
				GetOrdered();
		}
	}
}
