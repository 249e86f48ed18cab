/*
 * Builds the inner factory for a new boundary legend sheet from a geographic layer. Visibility is
 * left to the base class. Providers that are not WindowlessComponents produce no factory.
 * PreselectedGeographicLayerLegendFactory holds the chosen component and hands it to CreateCore.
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
class CommandNeueGrenzlegendeBlatt: CommandNeueLegendeBlatt
{
  public CommandNeueGrenzlegendeBlatt(EMDocument doc, ILTComponent legendProvider): base(doc, legendProvider)
  {
  }

  protected override ElementFactory CreateInnerFactory()
  {

    PreselectedGeographicLayerLegendFactory factory = new();

    factory.Document = Document;
    factory.Preselected = LegendProvider as WindowlessComponent;
    // A failed as cast leaves Preselected null, and the method then returns null.
    if(factory.Preselected is null)
    {
      return null;
    }
    return factory;
  }
}

class PreselectedGeographicLayerLegendFactory : GeographicLayerLegendFactory
{
  public WindowlessComponent Preselected
  {
    get; set;
  }
  
  /// <summary>
  /// Throws if Preselected was never set. Otherwise it builds from the stored component and not
  /// from any other source.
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
