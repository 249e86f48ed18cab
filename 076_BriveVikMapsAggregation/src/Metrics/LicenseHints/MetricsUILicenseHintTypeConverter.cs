/*
 * Turns a license hint into its text for display in a property grid; it converts only to strings.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Maps.Aggregation.Metrics.LicenseHints
{
    /// <summary>
    /// Zeigt einen Lizenzhinweis im Eigenschaftenfenster als seinen Hinweistext an (nur lesend).
    /// </summary>
    public class MetricsUILicenseHintTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                IMetricsUILicenseHint hint = value as IMetricsUILicenseHint;
                // A value that is not a hint, or a hint without text, shows as empty text rather
                // than null.
                return hint == null ? string.Empty : hint.GetLicenseHintText() ?? string.Empty;
            }
            // Any target type other than string is left to TypeConverter's default handling.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
