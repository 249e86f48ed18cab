/*
 * Contracts that analyses and their helpers implement: a factory that builds a classification
 * editor page for an edited feature, a settable analysis reference, providers of type icons and of
 * a classified-analysis implementation, labelling settings (anchor, text style, text format and
 * default text, available columns, layer label defaults) and tooltip settings with per-key text, a
 * separator character and an all-empty check.
 */
using System.Collections.Generic;

using BriveVik.Classify;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Analysis;

public interface IAnalyseEditorPageFactory {
    PageKlassifizierung CreatePageKlassifizierung(EditedFeature ef);
}

public interface IAnalysisProperty {
    IAnalysis Analyse { get; set; }
}

public interface IAnalysisTypeIconProvider {
    IIconProvider GetTypeIconProvider();
}

public interface IKlassifizierteAnalyseImplementationProvider {
    IKlassifizierteAnalyseImplementation AnalysisImplementation { get; }
}

public interface ILabelledAnalysis {
    bool SupportsLabelling();

    AnchorStyles LabellingAnchor { get; set; }

    IMutualTextualStyle LabellingStyle { get; set; }

    string TextFormat { get; set; }

    string DefaultText { get; set; }

    IEnumerable<Column> AvailableLabellingColumns { get; }

    bool UseLayerLabelDefaults { get; set; }

    bool CanUseLayerLabelDefaults { get; }
}

public interface ITooltipProvidingAnalysis {
    string TooltipTextFormat { get; set; }

    string GetTooltipText(object key);

    char GetTooltipSeparator();

    bool TooltipsEnabled { get; set; }

    bool AllTooltipsEmpty { get; }
}
