/*
 * Records an analysis name and a data-source component name as a static binding under the role
 * name DataSource. GetDataBinding creates a BausteinAnalyseDataSourceBinding that carries the same
 * two names.
 */
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Easymap.App.Analysen.Bindings;
using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.BindingDescriptors
{
  internal class BerechnungDataSourceDescriptor : AnalysisBindingDescriptor
  {
    /// <summary>
    /// Both arguments are dereferenced in the base call, so null for either one throws
    /// NullReferenceException.
    /// </summary>
    public BerechnungDataSourceDescriptor(IBausteinAggregatAnalyse analyse, BriveVik.Common.ComponentModel.ILTComponent dataSource)
      : base(analyse.Name, "DataSource", dataSource.Name, null, BindingDescriptorType.Static)
    {
      // nothing here
    }

    public override BriveVik.Easymap.App.DataBinding.IDataBinding GetDataBinding()
    {
      return new BausteinAnalyseDataSourceBinding() { BindFrom = this.FromName, BindTo = this.ToName };
    }
  }
}
