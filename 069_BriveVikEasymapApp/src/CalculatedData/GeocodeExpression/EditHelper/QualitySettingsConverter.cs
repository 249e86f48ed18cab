/*
 * Shows a QualitySettingsSurrogate as an expandable grid entry whose collapsed text sums up its
 * four minimum quality thresholds, while the individual values stay editable when it is expanded.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper
{
    internal class QualitySettingsConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var settings = value as QualitySettingsSurrogate;
            if (destinationType == typeof(string) && settings != null)
            {
                var quality = settings.MinimumStreetQuality;
                // When all four thresholds are equal, for example 80, the text is "80 %". Any
                // difference gives the UnterschiedlicheEinstellungen text in parentheses.
                if (settings.MinimumHNrQuality == quality && settings.MinimumOrtQuality == quality && settings.MinimumPlzQuality == quality)
                {
                    return string.Format("{0} %", quality);
                }
                else
                {
                    return "(" + GeocodeExpression_Resources.UnterschiedlicheEinstellungen + ")";
                }
            }
            // Other target types and values that are not surrogates are handled by
            // ExpandableObjectConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
