/*
 * Decides whether a type or column can feed a chart: a non-null arithmetical type, and for columns
 * one that is also not hidden.
 */
using System;
using System.ComponentModel;
using BriveVik.Data.Common;

namespace BriveVik.Charts.EditorHelper
{
	public static class DataTypeHelper
	{
		public static bool CanUseForCharts(Type t, TypeConverter converter)
		{
			var ok = (t != null) &&
			t.IsArithmeticalType(converter);
			return ok;
		}

		public static bool CanUseForCharts(this Column c)
		{
			return (c != null) && (c.Hidden == false) && CanUseForCharts(c.DataType, c.TypeConverter);
		}
	}
}
