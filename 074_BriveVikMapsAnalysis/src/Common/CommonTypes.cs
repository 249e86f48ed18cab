/*
 * Shared enums and interfaces for analyses: calculation modes, how edited features are matched,
 * units for size classification, and line display modes with None as an alias of Line. The
 * contracts cover a chart, three value properties of a draw object, an indexed classified-analysis
 * implementation with captions and an editor, edit hints, univariate switching and custom class
 * transforms.
 */
using System;

using BriveVik.Charts;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.Common;

public enum CalculationModes {
    Luftlinie,
    Routen
}

public enum EditedFeatureMatchMode {
    Exact,
    Contained,
    /// <summary>Every aspect matches, whatever its flags; the first aspect is taken.</summary>
    EditedFeaturesMatchEvenIfNoFlagsMatch
}

public enum KlassifizierungMeasuremtUnits {
    MeasurementTarget,
    LayerCoordinates,
    LayerMetric
}

public enum LineDisplayModes {
    Line,
    Route,
    /// <summary>No routes are shown, only straight lines (the same as Line).</summary>
    None = Line
}

public interface IDiagramAnalysis {
    IMultiChart Chart { get; set; }
}

public interface IDrawObjectDataProvider {
    object WertFarbe { get; }

    object WertGroesse { get; }

    object WertForm { get; }
}

public interface IKlassifizierteAnalyseImplementation {
    int Count { get; }

    Klassifizierung GetKlassifizierung(int n);

    Type TagType { get; }

    EditedFeature GetEditedFeature(int n);

    string GetCaption(EditedFeature ef);

    AnalysisEditor GetEditor();
}

public interface IKlassifizierteAnalyseImplementationEditHints {
    EditedFeature GetMostImportantKlassifizierung();
}

public interface IUnivariatProperty {
    bool Univariat { get; set; }

    bool AllowModifyUnivariat { get; }
}

public interface IWerteklasseCustomTransformation {
    void DoCustomTransform(Werteklasse wk);
}
