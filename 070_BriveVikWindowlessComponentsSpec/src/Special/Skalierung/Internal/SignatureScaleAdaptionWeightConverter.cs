/*
 * Converts the signature scale adaption weight between a float from 0 to 1 and a percentage text
 * for property editing, and suggests the steps 0, 25, 50, 75 and 100 percent without forbidding
 * other values.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.WindowlessComponents.Special.Special.Skalierung.Internal
{
	/// <summary>
	/// Shows the signature scale adaption weight (0 = signatures keep their size, 1 = they follow
	/// the scale fully) as a percentage and offers the usual steps.
	/// </summary>
	public class SignatureScaleAdaptionWeightConverter : System.ComponentModel.TypeConverter
	{
		private static readonly float[] s_standardWeights = { 0f, 0.25f, 0.5f, 0.75f, 1f };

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
				culture = culture ?? CultureInfo.CurrentCulture;
				s = s.Trim();
				bool percent = s.EndsWith("%");
				if (percent)
					s = s.Substring(0, s.Length - 1).Trim();
				// The number is read with the culture's decimal separator, and text that is not a
				// number makes float.Parse throw; for example "50 %" gives 50 and then 0.5, while
				// "0.5" stays 0.5.
				float f = float.Parse(s, NumberStyles.Float, culture);
				// Without a percent sign, values above 1 are read as percent too.
				if (percent || f > 1f)
					f /= 100f;
				// Out-of-range input is clamped rather than rejected: "150%" gives 1.5 and then 1,
				// and "-20" stays -20 because it is not above 1, then becomes 0.
				return Math.Max(0f, Math.Min(1f, f));
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is float f)
			{
				culture = culture ?? CultureInfo.CurrentCulture;
				// Uses at most one decimal and a space before the sign, which ConvertFrom trims
				// away again: 0.25 gives "25 %" and 0.3333 gives "33.3 %".
				return (f * 100f).ToString("0.#", culture) + " %";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Not exclusive, so a typed value such as "40 %" is kept next to the suggested steps.
			return false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(s_standardWeights);
		}
	}
}
