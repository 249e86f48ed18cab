/*
 * Lists the managed date and time formats, numbered explicitly from 0 to 9.
 */
namespace BriveVik.Data.FormatSettings
{
    // Managed DateTime formatting
    public enum DateTimeFormatType
    {
        /// <summary>
        /// Default is 0, so a field of this type that is never assigned holds Default.
        /// </summary>
        Default = 0,
        DatumLang = 1,
        DatumUhrzeit = 2,
        DatumUhrzeitLang = 3,
        UhrzeitLang = 4,
        UhrzeitKurz = 5,
        DatumJahrMonat = 6,
        DatumMonatJahr = 7,
        ISOLang = 8,
        ISOKurz = 9,
    }
}
