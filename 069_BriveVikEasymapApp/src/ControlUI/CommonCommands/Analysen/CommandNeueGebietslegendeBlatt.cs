/*
 * Builds the inner factory for a new area legend sheet. The command is visible only where the base
 * allows it and AreaLegendConnector reports the provider as available. The provider must be a
 * WindowlessComponent; PreselectedAreaLegendFactory stores it and passes it to CreateCore.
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
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;

class CommandNeueGebietslegendeBlatt: CommandNeueLegendeBlatt
{
  public CommandNeueGebietslegendeBlatt(EMDocument doc, ILTComponent legendProvider): base(doc, legendProvider)
  {
  }

  protected override void OnUpdate(CommandUpdateArgs updateArgs)
  {
    base.OnUpdate(updateArgs);
    // The &= keeps the base decision. If the base says visible but the connector is unavailable,
    // the result is false; a false from the base stays false.
    Visible &= AreaLegendConnector.IsAvailable(LegendProvider);
  }

  protected override ElementFactory CreateInnerFactory()
  {

    PreselectedAreaLegendFactory factory = new();

    factory.Document = Document;
    factory.Preselected = LegendProvider as WindowlessComponent;
    // The as cast yields null for any provider that is not a WindowlessComponent, and then no
    // factory is returned.
    if(factory.Preselected is null)
    {
      return null;
    }
    return factory;
  }
}

class PreselectedAreaLegendFactory : AreaLegendFactory
{
  public WindowlessComponent Preselected
  {
    get; set;
  }
  
  /// <summary>
  /// Throws InvalidOperationException when Preselected is unset; otherwise the stored component
  /// goes to CreateCore.
  /// </summary>
  public override object Create(WindowlessComponentFactory factory)
  {
    if(Preselected is null)
    {
      throw new System.InvalidOperationException();
    }
    return CreateCore(factory, Preselected);
  }
}
