/*
 * A read-only format-settings converter for the property grid that refuses conversion from every
 * source type. An EMNummerFormatSetting is shown as its Stellen count followed by the resource
 * word, so 4 becomes "4" plus that word; all other values go to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using BriveVik.Data.FormatSettings;
using BriveVik.Data.FormatSettings.TypeConverter;
using BriveVik.Easymap.App.DataManager.FormatSettings;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
    class ExtFormatSettingsConverter : FormatSettingsDetailReadOnlyConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is EMNummerFormatSetting nummer && destinationType == typeof(string))
                return string.Format("{0} {1}", nummer.Stellen, PropertyPages_Resources.Stellen);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
