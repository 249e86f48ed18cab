using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.ComponentModel;

using Exception = System.Exception;

namespace BriveVik.Easymap.Aggregation.Data.ComponentModel
{
	/// <summary>
	/// Type-Converter zur Umwandlung von <see cref="IConvertible"/> nach <see cref="string"/> hierarchisch.
	/// </summary>
	public class HierarchicalTypeConverter : TypeConverter
	{
		int m_keyLen;
		
		/// <summary>
		/// Benoetigt die Laenge einer (hierarchischen) Keyrepraesentation
		/// </summary>
		/// <param name="keyLen">Laenge einer (hierarchischen) Keyrepraesentation</param>
		public HierarchicalTypeConverter(int keyLen) : base()
		{
			KeyLen = keyLen;
		}
		/// <summary>
		/// Vollstaendiger Key-Len
		/// </summary>
		public int KeyLen
		{
			get
			{
				return m_keyLen;
			}
			set
			{
				m_keyLen = value;
			}
		}
		/// <summary>
		/// Umwandlung durch die Basisklasse
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return base.ConvertFrom(context, culture, value);
		}
		/// <summary>
		/// Erstellt den hierarchischen Key als mit Nullen aufgefuellten Text
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only non-null convertible values going to text are formatted; everything else, and
			// any conversion failure, falls back to the base converter.
			if(!(value is DBNull) && value is IConvertible && destinationType == typeof(string))
			{
				try
				{
					// Parsing uses the UI culture's number format, not the culture passed in.
					long iKey = ((IConvertible)value).ToInt64(CultureInfo.CurrentUICulture.NumberFormat);
					// Pads the key with leading zeros to KeyLen digits, for example 42 with KeyLen
					// 5 gives "00042"; longer numbers are not cut.
					return iKey.ToString(new string('0', m_keyLen));
				}
				catch {}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
