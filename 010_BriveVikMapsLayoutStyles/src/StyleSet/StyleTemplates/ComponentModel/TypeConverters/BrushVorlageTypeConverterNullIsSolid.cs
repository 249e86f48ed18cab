/*
 * Brush template converter that shows a null brush as the resource text
 * Special_Resources.Vollflaechig, whatever destination type is requested; every other value goes
 * to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Maps.Layout.Styles.Special;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class BrushVorlageTypeConverterNullIsSolid
		: BrushVorlageTypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value == null)
				return Special_Resources.Vollflaechig;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
