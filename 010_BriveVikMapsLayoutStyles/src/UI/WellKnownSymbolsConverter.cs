/*
 * Converts WellKnownSymbols for property grids. Text goes to the enum through
 * WellKnownSymbolsExtensions.FromString and the enum goes to text through
 * WellKnownSymbolsExtensions.ToString. Every other source or target type is left to the base
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Maps.Layout.Styles.UI
{
	/// <summary>
	/// Converts <see cref="WellKnownSymbols"/> to and from text: the lower-case symbol name
	/// ("circle", "square"...), read case-insensitively; unknown text gives
	/// <see cref="WellKnownSymbols.None"/>.
	/// </summary>
	public class WellKnownSymbolsConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string s)
			{
				// The pattern match already excludes null, so Trim only strips surrounding blanks:
				// " circle " is looked up as "circle".
				return WellKnownSymbolsExtensions.FromString(s?.Trim());
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// A null value or a boxed value of another type falls through to the base conversion.
			if (destinationType == typeof(string) && value is WellKnownSymbols ws)
			{
				return WellKnownSymbolsExtensions.ToString(ws);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// GetStandardValuesExclusive keeps its base result, so the grid offers the list but
			// still accepts typed text.
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(Enum.GetValues(typeof(WellKnownSymbols)));
		}
	}
}
