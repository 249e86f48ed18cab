/*
 * Swaps the kilometre and square-kilometre display converters for the default double format
 * setting, set to the matching special format. Any other converter is returned unchanged.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.FormatSettings;
using System.ComponentModel;

namespace BriveVik.Maps.Providers.Data
{
    public static class TypeConverterReplacement
    {
        public static TypeConverter ElementConverterToDataColumnConverter(TypeConverter tc)
        {
            if (tc == null) { return null; }
            // Only these two converter types are replaced; null stays null.
            if (tc is QuadratSizeFloatConverterQKm) { return GetSonderformatConverter(SonderformatType.Quadratkilometer); }
            if (tc is SizeFloatConverterKm) { return GetSonderformatConverter(SonderformatType.Kilometer); }
            return tc;
        }

        public static TypeConverter GetSonderformatConverter(SonderformatType sft)
        {
            TypeConverter tc = (TypeConverter)FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof(double));
            // When the double default is not this format setting type, it is returned without
            // changes.
            if (tc is FliesskommazahllFormatSetting doubleTC)
            {
                doubleTC.NumberType = NumberType.Sonderformat;
                doubleTC.SonderformatType = sft;
            }
            return tc;
        }
    }
}
