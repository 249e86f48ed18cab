/*
 * Commands that add a legend for a provider to the document's content view. The abstract base
 * stores the provider and document. It shows the command when a provider exists, and enables it
 * when multiple legends are allowed or none exist yet. It calls AddContentLegend only when both
 * provider and document are set. The analysis variant unwraps layers and allows several legends.
 * The boundary and area variants need a WindowlessComponent.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal;
using BriveVik.Maps.Layout;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

using CommandItem=BriveVik.Common.CommandSupport.Command;
using Resource=BriveVik.Easymap.App.AnalyseCommands_Resources;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;
using IAnalysisLayer = BriveVik.Maps.Analysis.Layers.IAnalysisLayer;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
public abstract class CommandNeueLegendeInInhaltsansicht : XamlCommand
{
  protected abstract void AddContentLegend();

  public CommandNeueLegendeInInhaltsansicht(EMDocument doc, ILTComponent legendProvider): base(Resource.CommandNeueLegendeInInhaltsansicht)
  {
    LegendProvider = legendProvider;
    Document = doc;
  }

  public ILTComponent LegendProvider
  {
    get; private set;
  }

  public EMDocument Document
  {
    get; internal set;
  }
    
  protected override void OnUpdate(CommandUpdateArgs updateArgs)
  {
    Visible = LegendProvider is not null;
    // With the default of no multiples, a provider that already has one content legend leaves the
    // command disabled.
    Enabled = AllowMultipleLegends() || !LegendsExist();
  }

  protected override void OnExecute(CommandExecuteArgs executeArgs)
  {
    if(LegendProvider is not null && Document is not null)
    {
      AddContentLegend();
    }
  }

  bool LegendsExist()
  {
    if(LegendProvider is not null)
    {
      // Any null link in the chain falls back to true through ??, which negates to false. A
      // missing node manager or container therefore counts as having no legends.
      return !(Document?.NodeManager?.ContentContainer?.GetContentComponentsOf(LegendProvider)?.IsEmpty() ?? true);
    }
    return false;
  }
  
  protected virtual bool AllowMultipleLegends()
  {
    return false;
  }
}

[CommandOrdinal(50)]
public class CommandNeueAnalyselegendeInInhaltsansicht : CommandNeueLegendeInInhaltsansicht
{
  public CommandNeueAnalyselegendeInInhaltsansicht(EMDocument doc, ILTComponent legendProvider): base(doc, legendProvider)
  {
  }

  /// <summary>
  /// Layers are mapped to their analysis so the legend describes the analysis itself.
  /// </summary>
  protected ILTComponent GetRealLegendProvider()
  {
    if(LegendProvider is IAnalysisLayer layer)
    {
      return layer.Analysis;
    }
    return LegendProvider;
  }
  
  /// <summary>
  /// Returning true keeps the command enabled even when legends already exist.
  /// </summary>
  protected override bool AllowMultipleLegends()
  {
    return true;
  }


  protected override void AddContentLegend()
  {
    // The empty property pattern skips a null provider.
    if(GetRealLegendProvider() is {} provider)
    {
      AnalysisContentLegendFactoryExtensions.AddContentLegend(Document, provider);
    }
  }
}

public class CommandNeueGrenzlegendeInInhaltsansicht : CommandNeueLegendeInInhaltsansicht
{
  public CommandNeueGrenzlegendeInInhaltsansicht(EMDocument doc, ILTComponent legendProvider): base(doc, legendProvider)
  {
  }
  
  protected override void AddContentLegend()
  {
    // Providers that are not WindowlessComponents are ignored without error.
    if(LegendProvider is WindowlessComponent wc)
    {
      GeographicLayerContentLegendFactoryExtensions.AddContentLegend(Document, wc);
    }
  }
}
public class CommandNeueGebietslegendeInInhaltsansicht : CommandNeueLegendeInInhaltsansicht
{
  public CommandNeueGebietslegendeInInhaltsansicht(EMDocument doc, ILTComponent legendProvider): base(doc, legendProvider)
  {
  }
  protected override void OnUpdate(CommandUpdateArgs updateArgs)
  {
    base.OnUpdate(updateArgs);
    // This replaces the base Visible value instead of combining with it, so only connector
    // availability decides. The base Enabled result still applies.
    Visible = AreaLegendConnector.IsAvailable(LegendProvider);
  }

  protected override void AddContentLegend()
  {
    // Only WindowlessComponent providers receive an area legend.
    if(LegendProvider is WindowlessComponent wc)
    {
      AreaContentLegendFactoryExtensions.AddContentLegend(Document, wc);
    }
  }
}
