/*
 * Chooses the legend builder for an analysis component and the feature being edited, and falls
 * back to a multi-line builder when no rule matches.
 */
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{

  /// <summary>
  /// Erstellt Legendenerstellautomaten für allgemeine Legendentypen.
  /// </summary>
  public static class DefaultBuilderFactory
  {
    public static ILegendBuilder CreateDefaultBuilder(ILTComponent a, EditedFeature ef)
    {
      // Type rules come first. They can return before any classification is looked up.
      if(a is IDiagramAnalysis && ef == EditedFeature.Group1) return new ChartSizeLegendBuilder();
      if(a is BostonGridFlaechenfaerbung && ef == EditedFeature.Group2) return new BostonGridBuilder();

      IKlassifizierteAnalyseImplementationProvider swValueSource = a as IKlassifizierteAnalyseImplementationProvider;
      if(swValueSource != null)
      {
        var classification = swValueSource.AnalysisImplementation?.GetKlassifizierungByEditedFeature(ef, EditedFeatureMatchMode.Exact);

        // Only a classless classification found for exactly this feature changes the result. For
        // example, a classless Group2 classification in a mode other than GroupBy falls through to
        // MultiLineLegendBuilder.
        if(classification != null && classification.Klassenlos)
        {
          if(ef == EditedFeature.Group2 && classification.KlassenlosMode == KlassenlosModes.GroupBy) return new BostonGridBuilder();
          if(ef == EditedFeature.Group1) return new ChartSizeLegendBuilder();
        }
      }

      // Also reached for a null component, since every type test fails.
      return new MultiLineLegendBuilder();
    }
  }
}
