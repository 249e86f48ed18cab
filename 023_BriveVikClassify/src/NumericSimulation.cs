using System.Text;
using BriveVik.Common.Conversion;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using System;
using System.Collections.Generic;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;


namespace BriveVik.Classify
{
	//Alle Werte müssen in einen double-Wert gerechnet werden können, um die Werteklassen zu ermitten
	public static class NumericSimulation
	{
		/// <summary>
		/// At most 5 characters fit into the ulong code (8 bits each, 40 bits) and stay exact in a
		/// double.
		/// </summary>
		static int MaxChars = 5;

		public static double ForceToDouble(this object s, Type t)
		{
			if (s == null || s is DBNull)
				return float.NaN;
			TraceHelper.Assert(s == null || t.IsAssignableFrom(s.GetType()), false);

			if (t == typeof(double) && s is double)
			{
				var d = (double)s;
				return d;
			}
			if (t == typeof(float) && s is float)
			{
				var f = (float)s;
				return f;
			}

			if (t == typeof(int) && s is int)
			{
				var i = (int)s;
				return i;
			}

			if (t.IsNumeric())
				return s.ToDoubleOrDefault();

			if (t == typeof(string))
			{
				var str = s as string;
				if (str == null)
					return double.NaN;
				// Upper case makes the ordering ignore case.
				str = str.ToUpper();

				var arBytes = System.Text.Encoding.ASCII.GetBytes(str);

				ulong u = 0;
				// Characters are packed big-endian and padded with zero bytes to 5 characters, so the
				// numeric order follows the order of the first 5 characters; for example "AB" gives 0x4142000000.
				for (var i = 0; i < MaxChars; i++)
				{
					var j = i < arBytes.Length ? (byte)str[i] : (byte)0;
					u <<= 8;
					u |= j;
				}
				// Strings that differ only after the fifth character map to the same number.
				return u;
			}


			if (t == typeof(DateTime) && s is DateTime)
			{
				var dateTime = (DateTime)s;
				return dateTime.Ticks;
			}


			if (t == typeof(Color) && s is Color)
			{
				var c = (Color)s;
				return GetColorComparableValue(c);
			}
			if (t == typeof(Brush) && s is Brush)
			{
				var b = s as Brush;
				if (b != null)
					return ForceToDouble(b.GetRepresentativeColor(), typeof(Color));
			}



			// Last resort for types without a case above; NaN if the conversion fails.
			if (LTConvert.TryToDouble(s, out var d2))
				return d2;

			return float.NaN;
		}

		public static object GetFromDouble(this double d, Type t)
		{
			if(!System.MathEx.IsFinite(d))
				return null;

			if(t == typeof(double))
				return (double)d;

			if(t == typeof(float))
				return (float)d;

			if(t == typeof(int))
				return (int)d;

			if(t == typeof(string))
			{
				//decode
				ulong u = (ulong)d;
				if(u == 0)
					return string.Empty;
				var list = new List<byte>();

				// Zero bytes (padding) are skipped, so the decoded text is at most the first 5
				// characters in upper case.
				for(; u > 0; u >>= 8)
				{
					var b = (byte)(u & 0xFF);
					if(b != 0)
						list.Add(b);
				}
				list.Reverse();
				var s = Encoding.ASCII.GetString(list.ToArray());
				return s;
			}

			if(t == typeof(DateTime))
			{
				var dt = new DateTime((long)d);
				return dt;
			}

			if(t == typeof(Color))
			{
				return FromColorComparableValue( d);
			}
			if(t == typeof(Brush))
			{
				var c = (Color)GetFromDouble(d, typeof(Color));
				return new SolidBrush(c);
			}

			if(typeof(IConvertible).IsAssignableFrom(t))
			{
				var val = LTConvert.TryChangeType(d, t, out var bOK);
				return bOK ? val : null;
			}

			return null;
		}

		static double GetColorComparableValue(Color c)
		{
			var u1 = unchecked((uint)(c.ToArgb()));
			var u2 = (ulong)c.GetHue();  //Wert ist float
			// The hue goes into the high 32 bits, so colours sort by hue first and then by ARGB;
			// the hue fraction is cut off.
			u2 <<= 32;

			var u = u1 | u2;

			return u;
		}

		static Color FromColorComparableValue(double d)
		{
			var u = (ulong)d;
			// Only the low 32 bits (ARGB) are used to rebuild the colour; the hue part is dropped.
			u &= uint.MaxValue;
			var i = (int)u;
			return Color.FromArgb(i);
		}

	}//class
}//namespace
