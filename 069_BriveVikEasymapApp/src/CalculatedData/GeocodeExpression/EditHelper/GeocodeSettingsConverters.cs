/*
 * Two type converters fill the drop-down lists of the geocode settings grid, reading their lists
 * from the GeocodeSettingsSurrogates found as the context's instance. The column converter maps
 * between PropertyDescriptor values and their display names, with empty text standing for no
 * column. The country converter offers the surrogate's country list or, failing that, the system's
 * region names, and still accepts typed text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper
{
    /// <summary>
    /// Column choice of the geocode settings grid: offers the surrogate's available columns by
    /// their display name and an empty entry for "no column".
    /// </summary>
    internal class EditableGeocodeSettingsPropertyDescriptorAllowNullConverter : TypeConverter
    {
        /// <summary>
        /// Without a context or a surrogate instance the list is empty. Text then converts to null,
        /// and the drop-down holds only the empty entry.
        /// </summary>
        private static IEnumerable<PropertyDescriptor> GetColumns(ITypeDescriptorContext context)
        {
            var settings = context?.Instance as GeocodeSettingsSurrogates;
            return settings?.AvailableColumns ?? Enumerable.Empty<PropertyDescriptor>();
        }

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
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            // Empty text is the "no column" entry, matching ConvertTo's empty string for null.
            if (text.Length == 0)
                return null;
            // The display name is tried first, case-sensitively, then the internal name ignoring
            // case. For example, "plz" finds a column named "PLZ" whose display name differs. Text
            // matching neither yields null, the same as no column.
            var columns = GetColumns(context);
            return columns.FirstOrDefault(pd => string.Equals(pd.DisplayName, text, StringComparison.CurrentCulture))
                ?? columns.FirstOrDefault(pd => string.Equals(pd.Name, text, StringComparison.CurrentCultureIgnoreCase));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var pd = value as PropertyDescriptor;
                // Anything that is not a PropertyDescriptor, null included, shows as empty text.
                return pd == null ? string.Empty : pd.DisplayName;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive, so only an offered column can be chosen and free text is not accepted
            // from the list.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var values = new List<object>();
            // The leading null is the empty "no column" choice, which ConvertTo shows as empty
            // text.
            values.Add(null);
            values.AddRange(GetColumns(context));
            return new StandardValuesCollection(values);
        }
    }

    /// <summary>
    /// Column choice of the house number: like the other address columns; no column means the
    /// house number is read from the street column.
    /// </summary>
    internal class EditableGeocodeSettingsPropertyDescriptorHausnummerConverter : EditableGeocodeSettingsPropertyDescriptorAllowNullConverter
    {
    }

    /// <summary>
    /// Country choice: the countries the chosen geocoding provider supports (the surrogate's
    /// country list); without that list, the names of the countries known to the system.
    /// </summary>
    internal class CountryConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Not exclusive, so a country outside the list can still be typed in.
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // A surrogate list is used even when it is empty; only a null list falls back to the
            // system countries.
            var list = (context?.Instance as GeocodeSettingsSurrogates)?.CountryList;
            if (list != null)
                return new StandardValuesCollection(list);
            return new StandardValuesCollection(GetSystemCountries());
        }

        private static string[] GetSystemCountries()
        {
            // A sorted set drops duplicates, since several cultures share one region (for example,
            // several languages of one country). It orders the names by the current culture.
            var names = new SortedSet<string>(StringComparer.CurrentCulture);
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                try
                {
                    names.Add(new RegionInfo(ci.Name).DisplayName);
                }
                catch (ArgumentException)
                {
                    // cultures without a region are skipped
                }
            }
            return names.ToArray();
        }
    }
}
