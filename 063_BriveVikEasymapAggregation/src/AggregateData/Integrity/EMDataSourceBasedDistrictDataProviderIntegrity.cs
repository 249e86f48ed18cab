using System;
using System.Linq;
using System.Xml.Serialization;

using BriveVik.Common.Interfaces;
using BriveVik.Maps.Aggregation.AggregateData.Integrity;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Assignment.ComplexActions;

namespace BriveVik.Easymap.Aggregation.AggregateData.Integrity
{
  /// <summary>
  /// A version of DataSourceBasedDistrictDataProviderIntegrity that interacts
  /// with an EMDocument instance for user feedback.
  /// </summary>
  [Serializable]
  public class EMDataSourceBasedDistrictDataProviderIntegrity :
    DataSourceBasedDistrictDataProviderIntegrity,
    IEMDocumentProperty
  {
    private EMDocument m_doc;

    /// <summary>
    /// Stacks instead of single fields, so nested runs each pair their own OnBeforeRun with the
    /// matching OnAfterRun.
    /// </summary>
    private System.Collections.Generic.Stack<AutoIntegrityActionWrapper> m_integrityWrappers =
      new System.Collections.Generic.Stack<AutoIntegrityActionWrapper>();

    private System.Collections.Generic.Stack<bool> m_checkDocValid =
      new System.Collections.Generic.Stack<bool>();

    public EMDataSourceBasedDistrictDataProviderIntegrity()
      : base(null, unchecked((CheckOptions)(-1)))
    {
      // nothing here
    }

    public EMDataSourceBasedDistrictDataProviderIntegrity(AggregationStructure ast)
      : base(ast, unchecked((CheckOptions)(-1)))
    {
      // nothing here
    }

    public EMDocument Document
    {
      get { return m_doc; }
      set { m_doc = value; }
    }

    protected override System.Collections.Generic.IEnumerable<BriveVik.Maps.Aggregation.References.IReference> UpperReferences
    {
      get
      {
        // iterate over all reference objects for levels above the assignment structure
        // whose key types are not hierarchical (layers with hierarchical key types
        // are reference providers), because their identities are now probably stale/wrong, and
        // need to be updated.

        if (Document != null)
        {
          foreach (var layer in StructuralTree.GetDirectDependentLayers(Struktur, Document.AggregationStructureManager.Strukturen).Cast<EMAggregationStructureComponent>())
            if (!layer.IsKeyHierarchisch)
              yield return layer.Reference;
        }
      }
    }

    protected override void OnBeforeRun()
    {
      // Records whether a document was present, so OnAfterRun can detect the document being
      // swapped mid-run and avoid popping an unpushed wrapper.
      m_checkDocValid.Push(Document != null);

      if (Document != null)
      {
        Document.SetStatus(string.Format(AggregateData_Resources.StartIntegrityCheck, Struktur.ToString()));

        ProgressChanged += OnProgressChanged;

        m_integrityWrappers.Push(new AutoIntegrityActionWrapper(Document, Struktur));
        m_integrityWrappers.Peek().BeforeAutoUpdate();

        var state = Document.GetAggregationState();

        if (state != null)
          state.BeginAggregateDataIntegrityCheck();
      }
      
      // avoid infinite recursion in case there's stuff like updating
      // the assignment structure modification timestamp while assignment structure is being integrity-checked.
      EMAggregationStructureComponent.StopCollectLastModifiedKeys();
      // Base runs last, after all document-side setup and after key collection has been stopped.
      base.OnBeforeRun();
    }

    protected override void OnAfterRun()
    {
      // Teardown mirrors OnBeforeRun in reverse: base first, then key collection resumes, then
      // document-side cleanup.
      base.OnAfterRun();
      EMAggregationStructureComponent.StartCollectLastModifiedKeys();
      
      // Throws when the document was set or cleared during the run, since the pushes and pops
      // would no longer match.
      if (m_checkDocValid.Pop() != (Document != null))
        throw new Exception("Zwischen OnBeforeRun und OnAfterRun wurde das Dokument gesetzt.");

      if (Document != null)
      {
        var state = Document.GetAggregationState();

        if (state != null)
          state.EndAggregateDataIntegrityCheck();

        m_integrityWrappers.Pop().AfterAutoUpdate();

        ProgressChanged -= OnProgressChanged;
      }
    }

    private void OnProgressChanged(object sender, ProgressEventArgs e)
    {
      if (Document == null)
        return;

      Document.SomeProgressChanged(sender, e);
    }
  }
}
