namespace BriveVik.Data.FormatSettings
{
    /// <summary>
    /// What each special format brings along: its default decimal places and whether the user may
    /// change the thousands separator and the added text.
    /// </summary>
    public static class SonderformatExtensions
    {
        /// <summary>
        /// The decimal places a special format starts with. -1 means the format has none of its
        /// own and the current places are kept (Tausend, Millionen, Milliarden).
        /// </summary>
        public static int GetDefaultDezimalstellen(this SonderformatType type)
        {
            switch (type)
            {
                case SonderformatType.GradDezimal:
                    return 5;
                case SonderformatType.GradDDMMSS:
                case SonderformatType.GradAutoFormat:
                case SonderformatType.MeterAutoFormat:
                case SonderformatType.Meter:
                case SonderformatType.KilometerAlsMeter:
                case SonderformatType.Quadratmeter:
                case SonderformatType.QuadratkilometerAlsQuadratmeter:
                case SonderformatType.ISBN_A:
                case SonderformatType.ISBN_B:
                case SonderformatType.ISBN_C:
                case SonderformatType.SekundenAlsSekunden:
                case SonderformatType.SekundenAlsMinuten:
                case SonderformatType.SekundenAlsStunden:
                case SonderformatType.SekundenAlsTimespan:
                case SonderformatType.SekundenAlsUhrzeit:
                    return 0;
                case SonderformatType.Kilometer:
                case SonderformatType.KilometerAlsKilometer:
                case SonderformatType.Quadratkilometer:
                case SonderformatType.QuadratkilometerAlsQuadratkilometer:
                    return 2;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Whether the thousands separator can be switched for this format. Degrees, ISBN, the
        /// automatic distance and the durations have a fixed layout.
        /// </summary>
        public static bool AllowEditTausender(this SonderformatType type)
        {
            switch (type)
            {
                case SonderformatType.GradAutoFormat:
                case SonderformatType.GradDDMMSS:
                case SonderformatType.GradDezimal:
                case SonderformatType.MeterAutoFormat:
                case SonderformatType.ISBN_A:
                case SonderformatType.ISBN_B:
                case SonderformatType.ISBN_C:
                case SonderformatType.SekundenAlsSekunden:
                case SonderformatType.SekundenAlsMinuten:
                case SonderformatType.SekundenAlsStunden:
                case SonderformatType.SekundenAlsTimespan:
                case SonderformatType.SekundenAlsUhrzeit:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Whether a text may be added behind the number; only the thousand, million and billion
        /// formats print it.
        /// </summary>
        public static bool AllowEditZusatz(this SonderformatType type)
        {
            switch (type)
            {
                case SonderformatType.Tausend:
                case SonderformatType.Millionen:
                case SonderformatType.Milliarden:
                    return true;
                default:
                    return false;
            }
        }
    }
}
