/*
 * Describes a static binding from an analysis, by its name, to a building-block structure under
 * the role name Bausteine. GetDataBinding turns the two names into a
 * BausteinAnalyseBausteinBinding, which resolves the objects later.
 */
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Easymap.App.Analysen.Bindings;
using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.BindingDescriptors
{
  internal class BerechnungBausteinDescriptor : AnalysisBindingDescriptor
  {
    /// <summary>
    /// The structure must also implement ILTComponent; otherwise the cast in the base call throws
    /// InvalidCastException.
    /// </summary>
    public BerechnungBausteinDescriptor(IBausteinAggregatAnalyse analyse, BriveVik.Maps.Providers.IGeographicStructure bausteinStruktur)
      : base(analyse.Name, "Bausteine", ((BriveVik.Common.ComponentModel.ILTComponent)bausteinStruktur).Name, null, BindingDescriptorType.Static)
    {
      // nothing here
    }

    public override BriveVik.Easymap.App.DataBinding.IDataBinding GetDataBinding()
    {
      return new BausteinAnalyseBausteinBinding() { BindFrom = this.FromName, BindTo = this.ToName };
    }
  }
}
