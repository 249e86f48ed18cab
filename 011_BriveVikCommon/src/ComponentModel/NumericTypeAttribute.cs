/*
 * Marker attribute; HasNumericTypeAttribute also finds it on base classes, because it searches
 * with inherit set to true.
 */
using System;

namespace BriveVik.Common.ComponentModel
{
	public class NumericTypeAttribute : System.Attribute
	{
		public NumericTypeAttribute()
		{
		}
		public static bool HasNumericTypeAttribute(Type t)
		{
			return t.GetCustomAttributes(typeof(NumericTypeAttribute), true).Length != 0;
		}
	}
}
