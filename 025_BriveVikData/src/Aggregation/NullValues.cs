/*
 * Treats both null and DBNull as missing values; GetNonNullValues filters them out lazily, so the
 * source is read only when the result is enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Data.Aggregation
{
	public static class NullValues
	{
		public static bool IsNullValue(object obj)
		{
			return obj == null || obj is DBNull;
		}

		public static bool IsNotNullValue(object obj)
		{
			return !IsNullValue(obj);
		}
		public static IEnumerable GetNonNullValues(this IEnumerable e)
		{
			return e.Cast<object>().Where(IsNotNullValue);
		}
	}

}
