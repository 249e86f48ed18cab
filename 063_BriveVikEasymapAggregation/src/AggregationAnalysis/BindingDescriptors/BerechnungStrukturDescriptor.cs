/*
 * Records a static binding from an analysis name to an aggregation structure name under the role
 * name Struktur. GetDataBinding hands both names to a new BausteinAnalyseStrukturBinding for
 * resolution.
 */
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Easymap.App.Analysen.Bindings;
using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.BindingDescriptors
{
  internal class BerechnungStrukturDescriptor : AnalysisBindingDescriptor
  {
    /// <summary>
    /// The structure is cast to ILTComponent to read its name, so a structure without that
    /// interface throws InvalidCastException here.
    /// </summary>
    public BerechnungStrukturDescriptor(IBausteinAggregatAnalyse analyse, AggregationStructure struktur)
      : base(analyse.Name, "Struktur", ((BriveVik.Common.ComponentModel.ILTComponent)struktur).Name, null, BindingDescriptorType.Static)
    {
      // nothing here
    }

    public override BriveVik.Easymap.App.DataBinding.IDataBinding GetDataBinding()
    {
      return new BausteinAnalyseStrukturBinding() { BindFrom = this.FromName, BindTo = this.ToName };
    }
  }
}
