/*
 * Declares the managed number format kinds and the special formats, all with explicit numbers.
 * Many later names are aliases that share a number with an earlier member.
 */
namespace BriveVik.Data.FormatSettings
{
    // Managed number formatting
    public enum NumberType
    {
        /// <summary>
        /// Invalid is -1, so default(NumberType) is Zahl (0), not Invalid.
        /// </summary>
        Invalid = -1,
        Zahl = 0,
        Waehrung = 1,
        Prozent = 2,
        Wissenschaft = 3,
        Text = 4,
        Sonderformat = 5,
        Benutzerdefiniert = 6,

        // Further names the callers use for the values above.
        Fliesskommazahl = Zahl,
        Prozentzahl = Prozent,
        Sonderformat_Numerisch = Sonderformat,
        Sonderzeichen = Sonderformat,
    }

    // Sonderformate
    public enum SonderformatType
    {
        /// <summary>
        /// Invalid is -1 here too, so default(SonderformatType) is Tausend (0).
        /// </summary>
        Invalid = -1,

        // Zahlencode
        Tausend = 0,
        Millionen = 1,
        Milliarden = 2,

        /// <summary>
        /// Grad is obsolete and shares 3 with GradAutoFormat. Using Grad gives a compile warning,
        /// but (SonderformatType)3 equals both, and ToString may return either name.
        /// </summary>
        [System.Obsolete] Grad = 3,
        GradAutoFormat = 3,

        GradDDMMSS = 17,

        GradDezimal = 18,

        MeterAutoFormat = 19,

        /// <summary>
        /// The numbers do not follow declaration order: Meter is 4, declared after GradDezimal at
        /// 18. A new member needs a number no other name uses, unless it is an alias.
        /// </summary>
        Meter = 4,

        Kilometer = 5,
        Quadratmeter = 12,

        Quadratkilometer = 6,

        KilometerAlsKilometer = 13,

        KilometerAlsMeter = 14,

        QuadratkilometerAlsQuadratkilometer = 15,

        QuadratkilometerAlsQuadratmeter = 16,

        // ISBN-kompatible Formate
        ISBN_A = 8,

        ISBN_B = 9,

        ISBN_C = 10,


        // SECONDS
        SekundenAlsSekunden = 20,

        SekundenAlsMinuten = 21,

        SekundenAlsStunden = 22,

        SekundenAlsTimespan = 23,

        SekundenAlsUhrzeit = 24,

        // Further names the callers use for the values above.
        Produktlevel = Milliarden,
        /// <summary>
        /// Each alias takes its number from a member above; for example, Zeit is 24, the same as
        /// SekundenAlsUhrzeit.
        /// </summary>
        Distanz = MeterAutoFormat,
        EntfernungKmM = MeterAutoFormat,
        DoubleViertelZahlenOhneTausendertrennerMitAlwaysPlusAndEinsToHundredSignificantMitEinheit = MeterAutoFormat,
        Rechtswert = Meter,
        Fixed_Dec_Coordinat_15_7 = GradDezimal,
        Minute = SekundenAlsMinuten,
        Minutensekunden = SekundenAlsMinuten,
        Zeitspanne = SekundenAlsTimespan,
        Dauer = SekundenAlsTimespan,
        Arbeitszeit = SekundenAlsTimespan,
        ZeitLangHM = SekundenAlsTimespan,
        Zeit = SekundenAlsUhrzeit,
        UhrzeitHHmm = SekundenAlsUhrzeit
    }
}
