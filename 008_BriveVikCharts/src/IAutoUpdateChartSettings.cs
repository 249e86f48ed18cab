namespace BriveVik.Charts
{
    /// <summary>
    /// Dient als die Standardlösung des AutoUpdateChartSettings/AutoUpdateChartSettingsFixed-Problems: 
    /// 
    ///  Charts müssen ihre skalierung an Daten anpassen. Diese kann erst ermittelt werden,
    /// wenn Daten an den Chart übergeben wurden. 
    /// Daher wird mit der Setzung des DatenWertes, in der Chartklasse die AutoUpdateChartSettings-Funktion 
    /// aufgerufen, die anhand der Daten die Skalierungsgrößen kalkuliert. 
    /// 
    ///  Da nun Kalkulationen für vektorielle Zeichenfunktionen möglich sind,
    /// die andere Funktionen für raster-basierte Zeichenoperationen. Hier hilft diese
    /// Schnittstelle. Standarddaten werden als IAutoUpdateChartSettingsArgs
    /// per IAutoUpdateChartSettingsArgs übergeben.
    /// </summary>
    public interface IAutoUpdateChartSettings
    {
        /// <summary>
        /// Recomputes the scaling from the data once data are set. The arguments carry the mean and
        /// the total of the positive values, so vector and raster drawing can use the same inputs.
        /// </summary>
        void AutoUpdateChartSettings(IAutoUpdateChartSettingsArgs args);

    }
}
