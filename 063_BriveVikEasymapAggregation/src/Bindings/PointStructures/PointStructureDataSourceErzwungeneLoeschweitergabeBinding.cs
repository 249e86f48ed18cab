/*
 * Records a point structure's name in BindFrom and its data source's name in BindTo, with a
 * caption naming both. Bind and UnBind do nothing, so the binding serves only as a stored link
 * between the two. The upgrade item in this folder creates such bindings for point structures that
 * lack one.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Aggregation.Bindings.PointStructures
{
  [BoundProperty("BindFrom", BindingType.ReadWrite)]
  [BoundProperty("BindTo", BindingType.ReadWrite)]
  internal class PointStructureDataSourceErzwungeneLoeschweitergabeBinding : BaseDataBinder
  {
    protected const string PROP_STRUKTUR = "BindFrom";
    protected const string PROP_DATASOURCE = "BindTo";

    public PointStructureDataSourceErzwungeneLoeschweitergabeBinding()
    {
    }

    public PointStructureDataSourceErzwungeneLoeschweitergabeBinding(
      EMDocument doc,
      PointStructure ps)
      : base(doc)
    {
      if (ps != null)
        this.BindFrom = ps.Name;
      IDataSource dataSource = ps.DataSource;
      if (dataSource != null)
        this.BindTo = dataSource.Name;
      if (dataSource == null || ps == null)
        return;
      // For a structure captioned P and a data source captioned D, the caption is the type name
      // followed by für "P"<->"D".
      this.Caption = $"{this.GetType().Name} für \"{ps.Caption}\"<->\"{dataSource.Caption}\"";
    }

    public override void Bind()
    {
    }

    public override void UnBind()
    {
    }
  }
}
