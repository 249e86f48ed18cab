/*
 * Resolves an analysis by name from the document's analysis manager and a data source by name
 * anywhere in the document, and keeps both in fields after checking that they exist and that the
 * analysis has a calculation. Unlike the other bindings it writes nothing into the calculation.
 * Analyse exposes the resolved analysis, and UnBind only clears the two fields.
 */
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Common.Xml;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.BindingDescriptors
{
  [BoundProperty("BindFrom", BindingType.Dynamic)]
  [BoundProperty("BindTo", BindingType.Static)]
  internal class BausteinAnalyseDataSourceBinding : BaseDataBinder
  {
    private IBausteinAggregatAnalyse m_analyse;
    private ILTComponent m_DataSource;

    public BausteinAnalyseDataSourceBinding()
    {
      // nothing here
    }

    protected override bool UnbindAtDispose
    {
      get { return true; }
    }

    /// <summary>
    /// The setter stores only the component's name, and the getter searches the document again on
    /// each read. A component renamed after binding is therefore no longer found.
    /// </summary>
    public ILTComponent DataSource
    {
      get
      {
        return Document.FindNamedObject(BindTo);
      }

      set
      {
        if (value == null)
          BindTo = null;
        else
          BindTo = value.Name;
      }
    }

    /// <summary>
    /// Gets the bound analysis which was determined in the Bind function.
    /// </summary>
    public IBausteinAggregatAnalyse Analyse
    {
      get { return m_analyse; }
    }

    #region Methods

    public override void Bind()
    {
      m_analyse = (IBausteinAggregatAnalyse)Document.AnalysisManager.Items[BindFrom];
      if (m_analyse == null)
        throw new ObjectBindingException("Analyse");

      if (m_analyse.Berechnung == null)
        throw new ObjectBindingException("Analyse.Berechnung");

      m_DataSource = this.DataSource;
      if (m_DataSource == null)
        throw new ObjectBindingException("DataSource");
    }

    public override void UnBind()
    {
      m_DataSource = null;
      m_analyse = null;
    }

    #endregion Methods
  }
}
