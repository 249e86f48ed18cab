/*
 * Assigns the aggregation structure named by BindTo, taken from the aggregation structure manager,
 * to the Struktur of the calculation of the analysis named by BindFrom. Bind throws
 * ObjectBindingException when the analysis, its calculation or the structure is missing. UnBind
 * sets Struktur back to null.
 */
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.BindingDescriptors
{
  [BoundProperty("BindFrom", BindingType.Dynamic)]
  [BoundProperty("BindTo", BindingType.Static)]
  internal class BausteinAnalyseStrukturBinding : BaseDataBinder
  {
    private IBausteinAggregatAnalyse m_Analyse;

    private AggregationStructure m_Struktur;

    public BausteinAnalyseStrukturBinding()
    {
      // nothing here
    }

    protected override bool UnbindAtDispose
    {
      get { return true; }
    }
    public override void Bind()
    {
      m_Analyse = (IBausteinAggregatAnalyse)Document.AnalysisManager.Items[BindFrom];
      if (m_Analyse == null)
        throw new ObjectBindingException("Analyse");

      if (m_Analyse.Berechnung == null)
        throw new ObjectBindingException("Analyse.Berechnung");

      // This is a direct cast, so a named item that is not an AggregationStructure throws
      // InvalidCastException rather than the binding exception below.
      m_Struktur = (AggregationStructure)Document.AggregationStructureManager.Items[BindTo];
      if (m_Struktur == null)
        throw new ObjectBindingException("Struktur");

      m_Analyse.Berechnung.Struktur = m_Struktur;
    }

    public override void UnBind()
    {
      if (m_Analyse != null && m_Analyse.Berechnung != null)
        m_Analyse.Berechnung.Struktur = null;
    }
  }
}
