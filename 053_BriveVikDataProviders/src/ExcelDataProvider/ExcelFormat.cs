/*
 * Copies the result of parsing an Excel number-format string onto one of the application's format
 * settings, chosen by the setting's runtime type. Each overload returns true when it handled that
 * type and false otherwise, leaving the setting unchanged.
 */
using BriveVik.Data.Common.FormatSettings;
using BriveVik.Data.FormatSettings;

namespace BriveVik.Data.Providers.ExcelDataProvider
{
    internal static class ExcelFormat
    {
        #region InitializeFormatSetting

        public static bool InitializeFormatSetting(IFormatSetting fmt, ExcelFormatStringConverter.ParseResult pr)
        {
            if (fmt is FliesskommazahllFormatSetting)
            {
                FliesskommazahllFormatSetting fss = (FliesskommazahllFormatSetting) fmt;
                // On a parse error, a number setting falls back to a plain number with 2 decimals
                // and no thousands separator.
                if (pr.HasError)
                {
                    fss.NumberType = NumberType.Zahl;
                    fss.Dezimalstellen = 2;
                    fss.Tausendertrennzeichen = false;
                }
                else
                {
                    fss.NumberType = NumberType.Zahl;
                    // The first matching flag wins in the order percent, scientific, no-format,
                    // currency; a result flagged as both percent and currency becomes Prozent.
                    // Decimals come from the minimum number of fraction digits.
                    if (pr.Prozent)
                        fss.NumberType = NumberType.Prozent;
                    else if (pr.Wissenschaftlich)
                        fss.NumberType = NumberType.Wissenschaft;
                    else if (pr.DontFormat)
                        fss.NumberType = NumberType.Text;
                    else if (pr.Currency)
                        fss.NumberType = NumberType.Waehrung;
                    fss.Dezimalstellen = pr.NachkommastellenMin;
                    fss.Tausendertrennzeichen = pr.Tausendertrennzeichen;
                    fss.AditionalText = pr.Postfix;
                    if (pr.CurrencyCulture != null)
                        fss.CurrencyCultureName = pr.CurrencyCulture.Name;
                }
                return true;
            }
            // A date setting gets the long date-and-time type whatever the number-format parse
            // result.
            if (fmt is DateTimeFormatSetting)
            {
                DateTimeFormatSetting dtfs = (DateTimeFormatSetting) fmt;
                if (!pr.HasError)
                {
                    dtfs.FormatType = DateTimeFormatType.DatumUhrzeitLang;
                }
                else
                {
                    dtfs.FormatType = DateTimeFormatType.DatumUhrzeitLang;
                }
                return true;
            }
            if (fmt is KeyFormatSetting)
            {
                KeyFormatSetting kfs = (KeyFormatSetting) fmt;
                // Key digit count comes from the integer digits of the format, with 5 when parsing
                // failed.
                if (!pr.HasError)
                {
                    kfs.Stellen = pr.Vorkommastellen;
                }
                else
                {
                    kfs.Stellen = 5;
                }
                return true;
            }
            return false;
        }

        public static bool InitializeFormatSetting(IFormatSetting fmt, ExcelFormatStringConverter.ParseDateResult pr)
        {
            if (fmt is DateTimeFormatSetting)
            {
                DateTimeFormatSetting dtfs = (DateTimeFormatSetting) fmt;
                // The date overload uses the parsed date/time type and falls back to long
                // date-and-time on error.
                if (!pr.HasError)
                {
                    dtfs.FormatType = pr.DateTimeFormatType;
                }
                else
                {
                    dtfs.FormatType = DateTimeFormatType.DatumUhrzeitLang;
                }
                return true;
            }
            return false;
        }
        #endregion InitializeFormatSetting
    }
}
