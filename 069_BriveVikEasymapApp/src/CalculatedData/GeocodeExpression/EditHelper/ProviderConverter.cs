/*
 * Lets a property grid show GeocodeSettingsSurrogates.Provider as a closed drop-down built from
 * the quota's products. The standard values are raw provider codes. ConvertTo renders a code as
 * the matching product's description and quality, and ConvertFrom maps a description back to its
 * provider code. Without a GeocodeSettingsSurrogates instance that carries a quota, there are no
 * choices, values display as empty text, and ConvertFrom falls back to StringConverter.
 */
using System;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.PropertyGrid;
using BriveVik.GeocoderService.Models.Common;

namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper
{
    class ProviderConverter : StringConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var settings = context.Instance as GeocodeSettingsSurrogates;
            if (settings?.Quota == null)
                return new StandardValuesCollection(new string[0]);

            // Products with a provider are always offered. A product with an empty provider is
            // offered only while the current provider is empty too. Example: for products null and
            // "A", a current null gives [null, "A"], while a current "A" gives ["A"].
            var providerValues = settings.Quota.Products
                .Where(e => string.IsNullOrEmpty(e.Provider) && string.IsNullOrEmpty(settings.Provider) || !string.IsNullOrEmpty(e.Provider)) // null is also valid!
                .Select(e => e.Provider).ToArray();
            return new StandardValuesCollection(providerValues);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            var settings = context.Instance as GeocodeSettingsSurrogates;
            if (settings?.Quota == null)
                return base.ConvertFrom(context, culture, value);

            // Matches on the description using invariant, case-insensitive comparison; unmatched
            // text returns null.
            var provider = settings.Quota.Products
                .Where(e => string.Equals((string)value, e.Description, StringComparison.InvariantCultureIgnoreCase)) // null is also valid!
                .Select(e => e.Provider).FirstOrDefault();
            return provider;
        }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            var settings = context.Instance as GeocodeSettingsSurrogates;
            if (settings?.Quota == null)
                return "";

            // A null provider displays as empty text, even when a product with a null provider
            // exists.
            if (value == null) return "";

            // Example: a product with Description "X" and Quality 90 displays as "X - 90".
            var strassValues = settings.Quota.Products
                .Where(e => string.Equals((string)value, e.Provider, StringComparison.InvariantCultureIgnoreCase))
                .Select(e => e.Description + " - " + e.Quality).FirstOrDefault();
            // A code that matches no product displays as the NotAvailable text.
            return strassValues ?? GlobalSettings_Resources.NotAvailable;
        }
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        /// <summary>
        /// Exclusive standard values restrict the grid's editor to the listed providers.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
