/*
 * Reads typed feature values out of license data and looks up license items. Each LicenseData
 * overload passes its Features to the matching LicenseFeatureSettings overload. That overload
 * returns the default unless both the feature and its property are found and, for numbers, the
 * text parses. GetLicense finds an item by id and, when validation is requested, throws
 * LicenseNotValidException for a missing source or item before validating the item.
 */
using System.CodeDom.Compiler;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Xml.Serialization;
using WinRegistry = Microsoft.Win32.Registry;
using WinRegistryHive = Microsoft.Win32.RegistryHive;
using WinRegistryKey = Microsoft.Win32.RegistryKey;
using WinRegistryView = Microsoft.Win32.RegistryView;

using BriveVik.Services.Licenses.Model;
using BriveVik.Services.Licenses.Network;
using BriveVik.Services.Licenses.Crypto;
using BriveVik.Services.Licenses.Enums;
using BriveVik.Services.Licenses.Exceptions;
using System.Net.Http;
using BriveVik.Services.Strings;


namespace BriveVik.Services.Licenses
{
    public static class LicenseExtensionMethods
    {
        public static int GetFeatureValue(this LicenseData licenseData, string featureName, string propertyName, int defaultValue)
        {
            if (licenseData == null)
            {
                return defaultValue;
            }

            return licenseData.Features.GetFeatureValue(featureName, propertyName, defaultValue);
        }

        public static int GetFeatureValue(this LicenseFeatureSettings features, string featureName, string propertyName, int defaultValue)
        {
            if (features == null)
            {
                return defaultValue;
            }

            // Parsing uses the invariant culture and integer style only, so "42" gives 42, while
            // "4.2", "1,000" or "" fall back to defaultValue.
            if (features.TryGetValue(featureName, out var feature) && feature.TryGetValue(propertyName, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i))
            {
                return i;
            }

            return defaultValue;
        }

        public static double GetFeatureValue(this LicenseData licenseData, string featureName, string propertyName, double defaultValue)
        {
            if (licenseData == null)
            {
                return defaultValue;
            }

            return licenseData.Features.GetFeatureValue(featureName, propertyName, defaultValue);
        }

        public static double GetFeatureValue(this LicenseFeatureSettings features, string featureName, string propertyName, double defaultValue)
        {
            if (features == null)
            {
                return defaultValue;
            }

            // Number style with the invariant culture accepts a sign, '.' as the decimal point and
            // ',' as the group separator. So "1,234.5" gives 1234.5, while "abc" yields
            // defaultValue.
            if (features.TryGetValue(featureName, out var feature) && feature.TryGetValue(propertyName, out var value) && double.TryParse(value, System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out var i))
            {
                return i;
            }

            return defaultValue;
        }

        public static string GetFeatureValue(this LicenseData licenseData, string featureName, string propertyName, string defaultValue)
        {
            if (licenseData == null)
            {
                return defaultValue;
            }

            return licenseData.Features.GetFeatureValue(featureName, propertyName, defaultValue);
        }

        public static string GetFeatureValue(this LicenseFeatureSettings features, string featureName, string propertyName, string defaultValue)
        {
            if (features == null)
            {
                return defaultValue;
            }

            // Nothing is parsed here, so a stored empty string is returned as is rather than
            // replaced by defaultValue.
            if (features.TryGetValue(featureName, out var feature) && feature.TryGetValue(propertyName, out var value))
            {
                return value;
            }

            return defaultValue;
        }

        public static LicenseItem GetLicense(this LicXLicense lic, string id, bool ensureValid)
        {
            // With ensureValid false, nothing throws: a null license or a null Find result simply
            // comes back as null.
            if (lic == null & ensureValid)
            {
                throw new LicenseNotValidException();
            }

            var li = lic?.Find(id);
            if (li == null & ensureValid)
            {
                throw new LicenseNotValidException();
            }

            if (ensureValid)
            {
                // This is reached with a non-null item whenever ensureValid is set, because the
                // checks above throw otherwise. The item's own EnsureValid check then runs before
                // the item is returned.
                li?.EnsureValid();
            }

            return li;
        }
    }
}
