/*
 * Makes an aggregation structure's dependent data source read from the structure's base layer,
 * then gives a read-only substring column the structure. The constructor copies BindFrom into
 * BindTo and binds at once. Bind walks from the structure to its reference, data source, inner
 * list and column, and returns quietly wherever a link is null or of another type.
 * CheckBindingNeeded tests the same inner-list condition that Bind uses to decide whether to
 * replace the inner data source.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Data;
using BriveVik.Easymap.Aggregation.Data.CalculatedData;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers.Data;

namespace BriveVik.Easymap.Aggregation.Bindings
{
  [BoundProperty("BindFrom", BindingType.ReadOnly)]
  [BoundProperty("BindTo", BindingType.ReadOnly)]
  public class HierarchicalReadOnlyBaseLayerBinding : AggregationStructureBinding
  {
    private const string PROP_AGGREGAT1 = "BindFrom";
    private const string PROP_AGGREGAT2 = "BindTo";

    public HierarchicalReadOnlyBaseLayerBinding()
    {
    }

    public HierarchicalReadOnlyBaseLayerBinding(EMDocument doc, AggregationStructureComponent ast)
      : base(doc, ast)
    {
      // Both bound properties end up with the same value, and Bind runs during construction, so
      // the data source is wired as soon as the binding exists.
      this.BindTo = this.BindFrom;
      this.Bind();
    }

    public override void Bind()
    {
      if (this.AggregationStructure == null)
        return;
      DataSourceReference reference = ((AggregationStructure)this.AggregationStructure).Reference as DataSourceReference;
      if (reference == null)
        return;
      AggDependentDataSource dataSource = reference.DataSource as AggDependentDataSource;
      if (dataSource == null)
        return;
      LogicalLayerDataSource innerList = ((DataSource)dataSource).InnerList as LogicalLayerDataSource;
      // The inner source is replaced only when it is not a LogicalLayerDataSource over the current
      // base layer, so repeated Bind calls leave a source that is already in place alone.
      if (innerList == null || !object.Equals((object)innerList.LogicalLayer, (object)((AggregationStructure)this.AggregationStructure).BaseLayer))
        dataSource.SetInnerDataSource((object)((AggregationStructure)this.AggregationStructure).BaseLayer, true);
      // The column is looked up by the reference's ToColumnName; a column of any other type leaves
      // the structure unset.
      ReadOnlySubstringSubstringColumn column = ((DataSourceBase)dataSource).Columns[reference.ToColumnName] as ReadOnlySubstringSubstringColumn;
      if (column == null)
        return;
      column.AggregationStructure = this.AggregationStructure as EMAggregationStructureComponent;
    }

    public override void UnBind()
    {
    }

    /// <summary>
    /// Returns true only when the reference's data source already wraps a LogicalLayerDataSource
    /// whose logical layer equals the structure's base layer. A missing reference or data source
    /// gives false.
    /// </summary>
    public static bool CheckBindingNeeded(AggregationStructure ast)
    {
      DataSourceReference dsRef = ast.Reference as DataSourceReference;
      if (dsRef?.DataSource == null)
        return false;
      LogicalLayerDataSource innerList = dsRef.DataSource.InnerList as LogicalLayerDataSource;
      return innerList != null && object.Equals((object)innerList.LogicalLayer, (object)ast.BaseLayer);
    }
  }
}
