/*
 * Options for which data an analysis considers: all data whether matched or not, only matched
 * data, only data matched to visible objects, or ignoring the data source's prefilters.
 */
namespace BriveVik.Maps.Analysis.Common.Data;

public enum DataInspectionOps {
    [System.ComponentModel.Description("Alle Daten berücksichtigen (unabhängig davon, ob sie gematcht werden können")]
    ConsiderAll,
    [System.ComponentModel.Description("Nur gematchte Daten berücksichtigen")]
    Matched,
    [System.ComponentModel.Description("Nur Daten berücksichtigen, die zu sichtbaren Objekten gematcht werden können.")]
    VisibleMatched,
    [System.ComponentModel.Description("Vorfilter der Datenquelle nicht berücksichtigen")]
    IgnoreDatasourcePreFilters
}
