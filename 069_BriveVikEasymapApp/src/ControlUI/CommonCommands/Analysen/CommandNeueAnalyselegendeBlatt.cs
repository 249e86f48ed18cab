/*
 * Builds the inner factory for a new analysis legend sheet. An analysis layer given as legend
 * provider is replaced by its analysis. A PreselectedLegendFactory is then filled with the
 * document, that provider and an edited feature chosen for it. Because GetEditedFeature is
 * overridden to return the stored feature, the factory uses that preset choice.
 */
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements;
using BriveVik.Easymap.App.Factories.WindowlessComponents.MapElements;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal;
using BriveVik.Maps.Layout;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
[CommandOrdinal(51)]
class CommandNeueAnalyselegendeBlatt: CommandNeueLegendeBlatt
{
  public CommandNeueAnalyselegendeBlatt(EMDocument doc, ILTComponent legendProvider): base(doc, legendProvider)
  {
  }

  protected override ElementFactory CreateInnerFactory()
  {
    var reallegendProvider = LegendProvider;
    // The legend belongs to the analysis behind a layer, so the layer is unwrapped; any other
    // provider is used as given.
    if (LegendProvider is IAnalysisLayer layer)
    {
      reallegendProvider = layer.Analysis;
    }
    
    PreselectedLegendFactory factory = new();

    factory.Document = Document;

    // The factory's current EditedFeature is passed as the fallback. It must be set before
    // LegendProvider, which only stores the provider.
    factory.EditedFeature = EditedFeatureAutoChooser.ChooseEditedFeature(reallegendProvider, factory.EditedFeature);
    factory.LegendProvider = reallegendProvider;
    
    return factory;
  }
}

class PreselectedLegendFactory : LegendFactory
{
  public BriveVik.Classify.EditedFeature EditedFeature
  {
    get; set;
  }

  /// <summary>
  /// Returns the preset feature, so the one picked in CreateInnerFactory is used.
  /// </summary>
  protected override BriveVik.Classify.EditedFeature GetEditedFeature ()
  {
    return EditedFeature;
  }
}
