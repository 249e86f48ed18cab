/*
 * Connects a point structure to its data source provider by name. The constructor records both
 * names from a live structure. Bind resolves them again in the document and assigns the provider,
 * throwing ObjectBindingException when either lookup fails. UnBind leaves the provider in place.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Data.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.Aggregation.Bindings.PointStructures
{
  [BoundProperty("BindFrom", BindingType.ReadWrite)]
  [BoundProperty("BindTo", BindingType.ReadOnly)]
  public class PointStructureDataSourceBinding : BaseDataBinder
  {
    private const string PROP_STRUKTUR = "BindFrom";
    private const string PROP_DATASOURCE = "BindTo";

    public PointStructureDataSourceBinding()
    {
    }

    public PointStructureDataSourceBinding(PointStructure ps)
    {
      // The provider must be an ILTComponent, since only its Name is stored in BindTo.
      if (!(ps.DataSourceProvider is ILTComponent dataSourceProvider) || ps == null || dataSourceProvider == null)
        throw new System.ArgumentException("ps == null || ps.DataSourceProvider == null");
      this.BindTo = dataSourceProvider.Name;
      this.BindFrom = ps.Name;
    }

    public override void Bind()
    {
      PointStructure objectToBind = this.Document.FindNamedObject(this.BindFrom) as PointStructure;
      ILTComponent namedObject = this.Document.FindNamedObject(this.BindTo);
      // The data source is checked first, so when both lookups fail the exception names BindTo.
      if (namedObject == null)
        throw new ObjectBindingException(this.BindTo, "PointStructureDataSourceBinding: Datenquelle");
      if (objectToBind == null)
        throw new ObjectBindingException(this.BindFrom, "PointStructureDataSourceBinding: Punktstruktur");
      objectToBind.DataSourceProvider = namedObject;
    }

    public override void UnBind()
    {
    }
  }
}
