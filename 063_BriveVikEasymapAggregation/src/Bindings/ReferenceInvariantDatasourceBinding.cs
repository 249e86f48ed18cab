/*
 * Connects the invariant data source of an aggregation structure's EMDataSourceReference in both
 * directions. Bind resolves the data source named in BindTo, gives an
 * AggInvariantReferenceDataSource the structure as its Struktur, and stores the data source as the
 * reference's InvariantDataSource. The constructor fills BindTo and the caption from the
 * reference's current invariant source. UnBind clears InvariantDataSource only when
 * ResetPropertiesWhileUnbinding is set, and XML reading and writing go through the LT XML helpers
 * to the base implementation.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Data;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;
using System.Xml;
using DataSource = BriveVik.Data.Common.DataSource;

namespace BriveVik.Easymap.Aggregation.Bindings
{
  [BoundProperty("BindFrom", BindingType.ReadWrite)]
  [BoundProperty("BindTo", BindingType.ReadWrite)]
  [SingletonBinding(SingletonBindingTypes.PerBindFrom)]
  internal class ReferenceInvariantDatasourceBinding : AggregationStructureBinding
  {
    private const string PROP_STRUKTUR = "BindFrom";
    private const string PROP_DATASOURCE = "BindTo";

    public ReferenceInvariantDatasourceBinding()
    {
    }

    public ReferenceInvariantDatasourceBinding(EMDocument doc, AggregationStructureComponent ast)
      : base(doc, ast)
    {
      EMDataSourceReference reference = ((AggregationStructure) this.AggregationStructure).Reference as EMDataSourceReference;
      if (reference != null && reference.InvariantDataSource != null)
        this.BindTo = reference.InvariantDataSource.Name;
      // The caption needs the structure, the reference and its invariant source; if any is
      // missing, the caption is left as it was.
      if (ast == null || reference == null || reference.InvariantDataSource == null)
        return;
      this.Caption = string.Format("{0} für \"{1}\"<->\"{2}\"", (object) this.GetType().Name, (object) ast.Caption, (object) reference.InvariantDataSource.Caption);
    }

    private DataSource ReferenceBindableDataSource => this.Document.FindNamedObject(this.BindTo) as DataSource;

    /// <summary>
    /// WriteBaseClass receives the base WriteXml as a delegate, so the written content comes from
    /// the base implementation.
    /// </summary>
    public override void WriteXml(XmlWriter writer) => new LTXmlWriterHelper(writer).WriteBaseClass(new XmlWriterDelegate(base.WriteXml));

    /// <summary>
    /// Reading likewise hands the base ReadXml to ReadElements.
    /// </summary>
    public override void ReadXml(XmlReader reader) => new LTXmlReaderHelper(reader).ReadElements(new XmlReaderDelegate(base.ReadXml));

    public override void Bind()
    {
      DataSource reference = this.ReferenceBindableDataSource;
      AggregationStructureComponent structureComponent = this.AggregationStructure;
      // The back link to the structure is set before, and apart from, the reference check below,
      // so it is set even when the structure's reference is not an EMDataSourceReference.
      if (reference is AggInvariantReferenceDataSource referenceDataSource)
        referenceDataSource.Struktur = structureComponent;
      if (!(((AggregationStructure) structureComponent).Reference is EMDataSourceReference dataSourceReference))
        return;
      // A name that resolves to no DataSource stores null as the invariant source.
      dataSourceReference.InvariantDataSource = reference;
    }

    public override void UnBind()
    {
      EMDataSourceReference sourceReference = ((AggregationStructure) this.AggregationStructure).Reference as EMDataSourceReference;
      if (!this.ResetPropertiesWhileUnbinding || sourceReference == null)
        return;
      sourceReference.InvariantDataSource = (DataSource) null;
    }
  }
}
