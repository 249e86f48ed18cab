/*
 * Connects an aggregation structure's DataSourceReference to the data source named in BindTo. The
 * constructor takes that name from the reference's current data source and builds a caption. Bind
 * looks the data source up by name, stores it in the reference and points the structure's
 * reference-integrity object at the document. UnBind clears the reference only when
 * ResetPropertiesWhileUnbinding is set.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Easymap.Aggregation.Bindings
{
  [BoundProperty("BindFrom", BindingType.ReadWrite)]
  [BoundProperty("BindTo", BindingType.ReadOnly)]
  [SingletonBinding(SingletonBindingTypes.PerBindFrom)]
  internal class ReferenceBinding : AggregationStructureBinding
  {
    private const string PROP_STRUKTUR = "BindFrom";
    private const string PROP_DATASOURCE = "BindTo";

    public ReferenceBinding()
    {
    }

    public ReferenceBinding(EMDocument doc, AggregationStructureComponent ast)
      : base(doc, ast)
    {
      DataSourceReference reference = ((AggregationStructure) this.AggregationStructure).Reference as DataSourceReference;
      // Without a reference or a data source, BindTo stays unset.
      if (reference != null && reference.DataSource != null)
        this.BindTo = reference.DataSource.Name;
      if (ast == null)
        return;
      // A structure captioned A and a data source captioned B give the caption ReferenceBinding
      // für "A"<->"B".
      if (reference?.DataSource != null)
        this.Caption = string.Format("{0} für \"{1}\"<->\"{2}\"", (object) this.GetType().Name, (object) ast.Caption, (object) reference.DataSource.Caption);
    }

    private DataSource ReferenceDataSource => this.Document.FindNamedObject(this.BindTo) as DataSource;

    public override void Bind()
    {
      DataSourceReference reference = ((AggregationStructure) this.AggregationStructure).Reference as DataSourceReference;
      if (reference != null)
        reference.DataSource = this.ReferenceDataSource;
      EMAggregationStructureComponent structureComponent = this.AggregationStructure as EMAggregationStructureComponent;
      if (structureComponent != null && structureComponent.ReferenceIntegrity != null)
        structureComponent.ReferenceIntegrity.Document = this.Document;
    }

    public override void UnBind()
    {
      DataSourceReference reference = ((AggregationStructure) this.AggregationStructure).Reference as DataSourceReference;
      if (!this.ResetPropertiesWhileUnbinding || reference == null)
        return;
      reference.DataSource = (DataSource) null;
    }
  }
}
