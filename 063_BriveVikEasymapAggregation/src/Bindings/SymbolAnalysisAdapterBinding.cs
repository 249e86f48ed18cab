/*
 * Links an aggregation structure whose base layer is a SymbolAnalysisAdapter to the point analysis
 * named in BindTo. The constructor reads the adapter's current analysis name. Bind looks the
 * analysis up in the document's AnalysisManager and assigns it to the adapter, and UnBind clears
 * it when ResetPropertiesWhileUnbinding is set.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation.Components.Adapter;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Analysis.Layers;
using System;

namespace BriveVik.Easymap.Aggregation.Bindings
{
  [BoundProperty("BindFrom", BindingType.ReadWrite)]
  [BoundProperty("BindTo", BindingType.ReadOnly)]
  internal class SymbolAnalysisAdapterBinding : AggregationStructureBinding
  {
    private const string PROP_STRUKTUR = "BindFrom";
    private const string PROP_DATASOURCE = "BindTo";

    public SymbolAnalysisAdapterBinding()
    {
    }

    public SymbolAnalysisAdapterBinding(EMDocument doc, AggregationStructureComponent ast)
      : base(doc, ast)
    {
      if (!(((AggregationStructure) ast).BaseLayer is SymbolAnalysisAdapter baseLayer))
        throw new Exception("113823052011");
      this.BindTo = ((BriveVik.Maps.Analysis.Analysis) baseLayer.Analyse).Name;
    }

    public static bool CheckBindingNeeded(AggregationStructureComponent ast) => ((AggregationStructure) ast).BaseLayer is SymbolAnalysisAdapter;

    /// <summary>
    /// A component found under that name that is not an ILayerBoundPointAnalysis yields null, and
    /// Bind assigns that null.
    /// </summary>
    private ILayerBoundPointAnalysis BoundAnalysis => LTComponentHelper.FindComponentByName((ILTContainer) this.Document.AnalysisManager, this.BindTo) as ILayerBoundPointAnalysis;

    public override void Bind()
    {
      // A structure whose base layer is not a SymbolAnalysisAdapter is left alone.
      if (!(((AggregationStructure) this.AggregationStructure).BaseLayer is SymbolAnalysisAdapter baseLayer))
        return;
      baseLayer.Analyse = this.BoundAnalysis;
    }

    public override void UnBind()
    {
      if (!(((AggregationStructure) this.AggregationStructure).BaseLayer is SymbolAnalysisAdapter baseLayer) || !this.ResetPropertiesWhileUnbinding)
        return;
      baseLayer.Analyse = null;
    }
  }
}
