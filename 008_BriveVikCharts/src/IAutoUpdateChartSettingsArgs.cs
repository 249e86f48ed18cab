namespace BriveVik.Charts
{
    /// <summary>
    /// Both values count only chart data greater than zero.
    /// </summary>
    public interface IAutoUpdateChartSettingsArgs
    {
        /// <summary>
        /// Mittelwert aller Chartdaten, die größer als Null sind.
        /// </summary>
        double MittlereSumme { get; }

        /// <summary>
        /// Gesamtsumme aller Chartdaten, die größer als Null sind.
        /// </summary>
        double GesamtSumme { get; }
    }
}
