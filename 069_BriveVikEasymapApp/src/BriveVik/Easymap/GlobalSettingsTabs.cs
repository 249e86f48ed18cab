namespace BriveVik.Easymap {

    /// <summary>
    /// Values are the tab order of the global settings dialog.
    /// </summary>
    public enum GlobalSettingsTabs : int {
        TabAllgemein = 0,
        TabKartenobjekte = 1,
        TabTabellen = 2,
        TabAnalysen = 3,
        TabGebietsorganisation = 4,
        TabVoreinstellungen = 5,
        // The territory planning's settings (AggregationGlobalSettings) name their tab so.
        Aggregation = TabGebietsorganisation
    }
}
