/*
 * Formats object arrays as one separated-list string. Each element is converted on its own:
 * booleans go through the shared boolean converter, and everything else goes through the inherited
 * floating-point format setting. The pieces are then joined by a static SeparatedList, and any
 * non-array value falls straight through to the base conversion.
 */
using BriveVik.Data.Aggregation;
using BriveVik.Data.FormatSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.Common.TypeConverters
{
	[ConvertAlways(ConvertAlwaysMode.Never)]
	public class ObjectListConverter : FliesskommazahllFormatSetting
	{
		static SeparatedList m_sepList = new SeparatedList();

		/// <summary>
		/// Yields one converted item per element, lazily and in array order; an empty array yields
		/// nothing.
		/// </summary>
		private IEnumerable<object> ConvertEnum(ITypeDescriptorContext context, CultureInfo culture, Object[] enm, Type destinationType)
		{
			foreach (var o in enm)
			{
				if (o is bool)
				{
					yield return BoolDefaultTypeConverter.Instance.ConvertToString(context, culture, (bool)o);
				}
				else
				{
					yield return base.ConvertTo(context, culture, o, destinationType);
				}
			}
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is Object[])
			{
				// Arrays can only be turned into strings.
				if (destinationType != typeof(string))
				{
					throw new NotSupportedException();
				}
				return m_sepList.Calc(ConvertEnum(context, culture, (Object[])value, destinationType));
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
