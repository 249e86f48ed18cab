using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Data.AbstractTables
{
	/// <summary>
	/// Converts the text form of a value read from a data source to the column's type.
	/// </summary>
	internal static class SerialisationHelper
	{
		/// <summary>
		/// The text is read in the invariant culture first, then in the current one; text that
		/// is no value of the type is returned unchanged.
		/// </summary>
		public static object FromDB(string value, Type type)
		{
			if (value == null)
				return DBNull.Value;
			if (type == null || type == typeof(string) || type == typeof(object))
				return value;
			Type t = Nullable.GetUnderlyingType(type) ?? type;
			if (value.Length == 0)
				return DBNull.Value;
			try
			{
				if (t == typeof(DateTime))
					return DateTime.Parse(value, CultureInfo.InvariantCulture);
				if (t == typeof(Guid))
					return new Guid(value);
				if (t.IsEnum)
					return Enum.Parse(t, value, true);
				return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
			}
			try
			{
				return TypeDescriptor.GetConverter(t).ConvertFromString(null, CultureInfo.CurrentCulture, value);
			}
			catch (Exception)
			{
				return value;
			}
		}
	}
}
