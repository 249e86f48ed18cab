/*
 * String converter in which null stands for no compatible map base, shown as a fixed placeholder
 * text. ConvertTo writes that text for null, and ConvertFrom turns exactly that text back into
 * null. All other values go to StringConverter unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
    class KompatibilitaetConverter : StringConverter
    {
        static string NullValue = "(Keine kompatible Kartengrundlage)";

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (object.Equals(value, NullValue))
                return null;

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null && destinationType == typeof(string))
                return NullValue;

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
