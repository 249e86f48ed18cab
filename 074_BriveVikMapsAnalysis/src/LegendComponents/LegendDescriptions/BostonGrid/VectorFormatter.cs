/*
 * VectorFormatter converts values to text only. If it has an X converter it passes the value to
 * that converter; otherwise it falls back to the value's own ToString. VectorValue pairs two
 * IComparable components. It sorts by X first and uses Y only to break ties, with nulls first in
 * both. It renders as "x/y", or as the single non-null component. Through IConvertible it supports
 * only conversion to string and reports itself as TypeCode.Object; every other target throws.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions.BostonGrid
{
	class VectorFormatter : TypeConverter
	{
		public VectorFormatter(TypeConverter converterX, TypeConverter converterY)
		{
			this.ConverterX = converterX;
			this.ConverterY = converterY;
		}

		public TypeConverter ConverterX { get; private set; }

		public TypeConverter ConverterY { get; private set; }

		private TypeConverter MasterConverter => ConverterX;


		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Only string is reported as a target, which matches ConvertTo throwing
			// NotSupportedException for anything else.
			return destinationType == typeof(string);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType != typeof(string))
			{
				throw new NotSupportedException();
			}

			// With no X converter, a null value stays null rather than becoming an empty string,
			// and any other value uses its own ToString.
			if (ConverterX == null)
			{
				if (value == null)
				{
					return null;
				}
				return value.ToString();
			}

			return ConverterX.ConvertTo(context, culture, value, destinationType);
		}
	}

	public class VectorValue : IComparable, IConvertible
	{
		public VectorValue(IComparable cx, IComparable cy)
		{
			this.ValueX = cx;
			this.ValueY = cy;
		}

		public IComparable ValueX { get; private set; }

		public IComparable ValueY { get; private set; }


		/// <summary>
		/// The ordering is lexicographic. For example, comparing (1,5) with (1,3) ties on X, so Y
		/// decides and the result is positive. Null or a non-VectorValue argument throws
		/// ArgumentException instead of sorting.
		/// </summary>
		public int CompareTo(object obj)
		{
			var other = obj as VectorValue;
			if (other == null)
			{
				throw new ArgumentException();
			}

			int result = IntlCompare(this.ValueX, other.ValueX);
			if (result != 0)
			{
				return result;
			}
			result = IntlCompare(this.ValueY, other.ValueY);
			return result;
		}

		/// <summary>
		/// A null component sorts before any non-null one, and two nulls are equal. Otherwise the
		/// result is whatever c1's own CompareTo returns, so both components should be of
		/// comparable types.
		/// </summary>
		static int IntlCompare(IComparable c1, IComparable c2)
		{
			if (c1 == null && c2 == null)
			{
				return 0;
			}

			if (c1 == null)
			{
				return -1;
			}

			if (c2 == null)
			{
				return 1;
			}

			return c1.CompareTo(c2);
		}

		/// <summary>
		/// Both components null gives null. If one is null, only the other is printed, with no
		/// slash. For example, (3, null) gives "3" and (3, 7) gives "3/7".
		/// </summary>
		public override string ToString()
		{
			if (this.ValueX == null && this.ValueY == null)
			{
				return null;
			}

			if (this.ValueX == null)
			{
				return IntToString(this.ValueY);
			}

			if (this.ValueY == null)
			{
				return IntToString(this.ValueX);
			}

			return IntToString(this.ValueX) + "/" + IntToString(this.ValueY);
		}

		/// <summary>
		/// Never returns null: a null component becomes the empty string.
		/// </summary>
		static string IntToString(IComparable c)
		{
			string result = c?.ToString();
			result = result ?? string.Empty;
			return result;
		}

		TypeCode IConvertible.GetTypeCode()
		{
			return TypeCode.Object;
		}

		bool IConvertible.ToBoolean(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		char IConvertible.ToChar(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		byte IConvertible.ToByte(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		short IConvertible.ToInt16(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		ushort IConvertible.ToUInt16(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		int IConvertible.ToInt32(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		uint IConvertible.ToUInt32(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		long IConvertible.ToInt64(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		ulong IConvertible.ToUInt64(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		float IConvertible.ToSingle(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		double IConvertible.ToDouble(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		decimal IConvertible.ToDecimal(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		DateTime IConvertible.ToDateTime(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The format provider is ignored, so this returns the same text as the parameterless
		/// ToString, including null when both components are null.
		/// </summary>
		string IConvertible.ToString(IFormatProvider provider)
		{
			return this.ToString();
		}

		/// <summary>
		/// String is the only supported target; any other type throws NotImplementedException.
		/// </summary>
		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			if (conversionType == typeof(string))
			{
				return ((IConvertible)this).ToString(provider);
			}

			throw new NotImplementedException();
		}
	}
}
