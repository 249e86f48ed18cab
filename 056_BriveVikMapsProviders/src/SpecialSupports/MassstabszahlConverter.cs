using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Data.FormatSettings;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// TypeConverter for Scale denominator
	/// </summary>
	public class MassstabszahlConverter : TypeConverter
	{
		/// <summary>
		/// The inner converter handles formatting and parsing, set up with 0 as the first argument
		/// and true as the second. This class only narrows parsed values to int.
		/// </summary>
		private FliesskommazahllFormatSetting m_innerConverter = new FliesskommazahllFormatSetting(0, true);
		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
		/// </summary>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="sourceType">A <see cref="T:System.Type"/> that represents the type you want to convert from.</param>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return m_innerConverter.CanConvertFrom(context, sourceType);
		}
		/// <summary>
		/// Converts the given object to the type of this converter, using the specified context and culture information.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Object"/> that represents the converted value.
		/// </returns>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
		/// <exception cref="T:System.NotSupportedException">The conversion cannot be performed.</exception>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Null and DBNull pass through unchanged, so a nullable target can keep an empty
			// value.
			object o = m_innerConverter.ConvertFrom(context, culture, value);
			if (o == null || o == DBNull.Value)
				return o;
			// A parsed value beyond the int range throws an OverflowException. A fractional value
			// is rounded by Convert.ToInt32, not truncated.
			return Convert.ToInt32(o);
		}
		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destinationType">A <see cref="T:System.Type"/> that represents the type you want to convert to.</param>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return m_innerConverter.CanConvertTo(context, destinationType);
		}
		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Object"/> that represents the converted value.
		/// </returns>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
		/// <param name="destinationType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to.</param>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="destinationType"/> parameter is null.</exception>
		/// <exception cref="T:System.NotSupportedException">The conversion cannot be performed.</exception>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Output relies entirely on the inner converter, so display and parsing follow the
			// same format.
			return m_innerConverter.ConvertTo(context, culture, value, destinationType);
		}
	}
}
