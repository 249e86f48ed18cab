/*
 * Binds the analysis named by BindFrom to the geographic structure named by BindTo by setting its
 * calculation's Bausteine. Bind throws ObjectBindingException when the analysis, its calculation
 * or the structure is missing, then copies the calculation's errors to the document status list.
 * UnBind clears Bausteine while the analysis and its calculation still exist.
 */
using System;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.BindingDescriptors
{
  [BoundProperty("BindFrom", BindingType.Dynamic)]
  [BoundProperty("BindTo", BindingType.Static)]
  internal class BausteinAnalyseBausteinBinding : BaseDataBinder
  {
    private IBausteinAggregatAnalyse m_myAnalyse;
    private IGeographicStructure m_BausteinStruktur;

    public BausteinAnalyseBausteinBinding()
    {
      // nothing here
    }

    protected override bool UnbindAtDispose
    {
      get { return true; }
    }

    /// <summary>
    /// The getter looks the structure up by name on every read. Setting a value that is not an
    /// ILTComponent clears BindTo.
    /// </summary>
    public IGeographicStructure BausteinStruktur
    {
      get { return Document.AggregationStructureManager.Items[BindTo] as IGeographicStructure; }
      set
      {
        BriveVik.Common.ComponentModel.ILTComponent ltc = value as BriveVik.Common.ComponentModel.ILTComponent;
        BindTo = (ltc == null ? null : ltc.Name);
      }
    }

    #region Methods

    public override void Bind()
    {
      // A named item of another type throws InvalidCastException here instead of the binding
      // exception below.
      m_myAnalyse = (IBausteinAggregatAnalyse)Document.AnalysisManager.Items[BindFrom];
      if (m_myAnalyse == null)
        throw new ObjectBindingException("Analyse");

      if (m_myAnalyse.Berechnung == null)
        throw new ObjectBindingException("Analyse.Berechnung");

      m_BausteinStruktur = this.BausteinStruktur;
      if (m_BausteinStruktur == null)
        throw new ObjectBindingException("Bausteine");

      m_myAnalyse.Berechnung.Bausteine = m_BausteinStruktur;

      // error reporting from underlying structure
      if (Document != null && Document.XmlStatusInfoList != null)
      {
        BriveVik.Common.ComponentModel.IErrorState
          ies = m_myAnalyse.Berechnung as BriveVik.Common.ComponentModel.IErrorState;

        // This runs on each Bind, so the same errors are appended again on every rebind.
        if (ies != null && ies.HasErrors())
          ies.GetErrors().Foreach(
            error => Document.XmlStatusInfoList.Add(new XmlStatusInfo(error)));
      }
    }

    public override void UnBind()
    {
      if (m_myAnalyse != null && m_myAnalyse.Berechnung != null)
        m_myAnalyse.Berechnung.Bausteine = null;
    }

    #endregion Methods
  }
}
