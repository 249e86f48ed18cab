/*
 * Turns AdressGeocodeSettings into a one-line display string for a data source. Stored column tags
 * are first mapped to external column names through GetExternalRepresenation. Each configured
 * column is then looked up in the data source, and a formatted hint with its caption is added. The
 * hints are joined with ", ". Only conversion to string is handled here.
 */
using static BriveVik.Common.Resources;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace BriveVik.Maps.Providers.Geocoding.AdressGeocoding
{
    public class AdressGeocodeSettingsTypeConverter : TypeConverter
    {
        /// <summary>
        /// The data source is kept untyped and only resolved with ToDataSource inside ConvertTo, so
        /// it can also be set later through DataSource.
        /// </summary>
        public AdressGeocodeSettingsTypeConverter(object dataSource)
        {
            this.DataSource = dataSource;
        }

        public object DataSource
        {
            get;
            set;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            // When no data source can be resolved, the literal "Error" is returned instead of
            // throwing.
            IDataSource ds = this.DataSource.ToDataSource();

            if (ds == null)
            {
                return "Error";
            }

            // A non-settings value makes this cast throw, while null gives an empty string.
            var settings = (AdressGeocodeSettings)value;
            if (settings == null)
            {
                return String.Empty;
            }

            // Columns that don't resolve are skipped silently, because every indexer result is
            // checked for null before its caption is used.
            var extSettings = settings.GetExternalRepresenation(ds);
            var separator = ", ";
            var sb = new StringBuilder();

            var col = ds.Columns[extSettings.StreetCol];
            if (col != null)
            {
                // The street hint depends on whether a house-number column is set: with one, the
                // column is labelled as street only; without one, the street and house-number hint
                // is used.
                if (!String.IsNullOrEmpty(extSettings.HNrCol))
                {
                    sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintStreetCol, col.Caption), separator);
                }
                else
                {
                    sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintStreetHnrCol, col.Caption), separator);
                }
            }
            
            if (!String.IsNullOrEmpty(extSettings.HNrCol))
            {
                col = ds.Columns[extSettings.HNrCol];
                if (col != null)
                {
                    sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintHnrCol, col.Caption), separator);
                }
            }
            col = ds.Columns[extSettings.PlzCol];
            if (col != null)
            {
                sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintPlzCol, col.Caption), separator);
            }
            col = ds.Columns[extSettings.OrtCol];
            if (col != null)
            {
                sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintCityCol, col.Caption), separator);
            }
            // With no country column, the DefaultCountry text is shown, even if it is null or
            // empty. For example, street, house-number and zip columns plus DefaultCountry "DE"
            // give three column hints followed by the country hint. The district column never
            // appears in the string.
            if (String.IsNullOrEmpty(extSettings.CountryCol))
            {
                sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintCountry, extSettings.DefaultCountry), separator);
            }
            else
            {
                col = ds.Columns[extSettings.CountryCol];
                if (col != null)
                {
                    sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintCountryCol, col.Caption), separator);
                }
            }

            return sb.ToString();
        }
    }
}
