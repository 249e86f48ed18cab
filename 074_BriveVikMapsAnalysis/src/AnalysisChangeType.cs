using System;

namespace BriveVik.Maps.Analysis;

/// <summary>
/// Flags, combined with |. DefaultChange is zero and SomethingChanged occupies bits 24 to 27.
/// </summary>
[Flags]
public enum AnalysisChangeType {
    DefaultChange = 0,
    DataChanged = 1,
    KlassifizierungChanged = 2,
    GeographicBaseChanged = 4,
    GeographicTargetChanged = 8,
    FormattingChanged = 16,
    DetailsChanged = 32,
    TransactionRecommended = 64,
    SomethingChanged = 0x0F000000,

    // Names other parts test for. A display change is a change of the classification or of the
    // formatting; a change that needs an update, or of the values only, is a data change.
    DisplayChanged = KlassifizierungChanged | FormattingChanged,
    NeedsToUpdate = DataChanged,
    Value = DataChanged
}
