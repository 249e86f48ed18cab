/*
 * Ties a district analysis to its document. It subscribes to the analysis's change events and, on
 * an update request of one specific category, re-points the calculation's Bausteine to match the
 * analysis layer. On the same request it reports an analysis without a calculation once to the
 * document status list. Handlers are detached before rebinding and on dispose and reattached
 * afterwards, so they follow the currently bound analysis. Bind also connects the calculation to
 * the document's performance monitor.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.ControlUI
{
  /// <summary>
  /// UI for Bausteinalanalyse (district analysis).
  /// </summary>
  [BoundProperty("ControlName", BindingType.Dynamic)]
  internal class BausteinAggregatAnalyseControlUI : BaseControlUI
  {
    /// <summary>
    /// Only the shown code sets this flag, and it never resets it, so CheckInvalidAnalysis adds its
    /// status message at most once per control instance.
    /// </summary>
    private bool m_bReportedError = false;

    public BausteinAggregatAnalyseControlUI()
    {
      // nothing here
    }

    /// <summary>
    /// Requires an analysis that is also a MapBasedAnalysis. Its name becomes ControlName, and
    /// events are subscribed right here because Bind is not called on this path.
    /// </summary>
    public BausteinAggregatAnalyseControlUI(
      IBausteinAggregatAnalyse bal,
      EMDocument doc)
    {
      if (bal == null)
        throw new ArgumentNullException();

      MapBasedAnalysis mba = bal as MapBasedAnalysis;
      if (mba == null)
        throw new ArgumentException();

      ControlName = mba.Name;
      Document = doc;

      Control = mba;
      ListenEvents();
    }

    protected override BriveVik.Common.ComponentModel.ILTContainer ComponentSearchRoot
    {
      get
      {
        ThrowIfDocumentNull();
        return Document.AnalysisManager;
      }
    }

    private MapBasedAnalysis MapBasedAnalysis
    {
      get { return Control as MapBasedAnalysis; }
    }

    private IBausteinAggregatAnalyse BausteinAggregatAnalyse
    {
      get { return Control as IBausteinAggregatAnalyse; }
    }

    #region UI specific

    /// <summary>
    /// Handlers are removed from whatever Control is before base.Bind. If base.Bind replaces
    /// Control, detaching afterwards would miss the old analysis.
    /// </summary>
    public override void Bind(BriveVik.Common.ComponentModel.ILTComponent o)
    {
      UnlistenEvents();
      base.Bind(o);
      ListenEvents();

      InitPerformanceMonitor();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        UnlistenEvents();

      base.Dispose(disposing);
    }

    private void ListenEvents()
    {
      MapBasedAnalysis mba = this.MapBasedAnalysis;
      if (mba == null)
        return;

      mba.Changed += MapBasedAnalysis_Changed;
      mba.ChangedWhileEditing += MapBasedAnalysis_Changed;
    }

    private void UnlistenEvents()
    {
      MapBasedAnalysis mba = this.MapBasedAnalysis;
      if (mba == null)
        return;

      mba.Changed -= MapBasedAnalysis_Changed;
      mba.ChangedWhileEditing -= MapBasedAnalysis_Changed;
    }

    private void InitPerformanceMonitor()
    {
      if (Document == null)
        return;
      
      // Only a BaseLayerLocationCalculation gets the monitor. A missing document, analysis or
      // calculation of another type leaves everything unchanged.
      IBaseLayerCalculation blc = (BausteinAggregatAnalyse == null ? null : BausteinAggregatAnalyse.Berechnung);

      var bllc = blc as BriveVik.Maps.Aggregation.Calculations.BaseLayerLocationCalculation;
      if (bllc == null)
        return;

      string strControlName = (Control == null ? "x" : Control.Caption);

      bllc.PerformanceMonitor = Document.PerformanceMonitor;
      bllc.PerformanceMonitorMessage = string.Format("Berechnung der Werte in {0}", strControlName);
    }

    private void MapBasedAnalysis_Changed(object sender, BriveVik.Common.ComponentModel.LTComponentChangedEventArgs e)
    {
      var mbae = e as AnalysisEventArgs;
      if (mbae == null)
        return;

      if (mbae.ChangeType != AnalysisChangeType.NeedsToUpdate)
        return;

      // All other change types and categories are ignored.
      if ((int)mbae.Category != 0x20000000)
        return;

      SyncBerechnungBaseLayer();

      CheckInvalidAnalysis();
    }

    /// <summary>
    /// Leaves Bausteine alone when it already equals the analysis layer under BaseLayerComparer.
    /// Otherwise it searches the structures supported for the calculation's Struktur for that
    /// layer.
    /// </summary>
    private void SyncBerechnungBaseLayer()
    {
      var bba = BausteinAggregatAnalyse;
      var mba = MapBasedAnalysis;

      if (bba == null || mba == null)
        return;

      if (mba.Layer == null || bba.Berechnung == null || bba.Berechnung.Bausteine == null)
        return;

      IBaseLayerCalculation blc = bba.Berechnung;
      ILogicalLayer baseLayer = mba.Layer.LogicalLayer;

      if (BriveVik.Maps.Aggregation.Common.BaseLayerComparer.Instance.Equals(baseLayer, blc.Bausteine))
        return;

      // There is no break after a match, so if several supported structures compare equal, the
      // last one is assigned. If none matches, Bausteine keeps its old value.
      foreach (IGeographicStructure schema in BriveVik.Easymap.Aggregation.AggregationAnalysis.Editors.BausteinAggregatAnalyseObjectFilter.GetSupportedStuctures(blc.Struktur))
      {
        if (BriveVik.Maps.Aggregation.Common.BaseLayerComparer.Instance.Equals(baseLayer, schema))
        {
          var iggs = schema;

          // A logical layer that is not itself a component is replaced by the holder component
          // that Find returns for it from the aggregation structure manager items.
          if (!(iggs is BriveVik.Common.ComponentModel.ILTComponent) && iggs is ILogicalLayer)
            iggs = BriveVik.Easymap.Aggregation.Components.BaseLayerHolderComponent.Find(Document.AggregationStructureManager.Items, (ILogicalLayer)iggs);

          blc.Bausteine = iggs;
        }
      }
    }

    /// <summary>
    /// Reports only an analysis that is not deleted and has an analysis layer but no calculation,
    /// and only when the document has a status list.
    /// </summary>
    private void CheckInvalidAnalysis()
    {
      if (m_bReportedError)
        return;

      if (BausteinAggregatAnalyse == null || MapBasedAnalysis == null)
        return;

      if (MapBasedAnalysis.Deleted)
        return;

      if (MapBasedAnalysis.AnalyseLayer == null)
        return;

      if (BausteinAggregatAnalyse.Berechnung != null)
        return;

      if (Document == null || Document.XmlStatusInfoList == null)
        return;

      // The flag is set before the message is built, so even if formatting or adding throws, no
      // second attempt follows.
      m_bReportedError = true;

      try
      {
        string analysisName = MapBasedAnalysis.Caption;

        if (MapBasedAnalysis.AnalyseLayer != null)
          analysisName = MapBasedAnalysis.AnalyseLayer.Path;

        string strMsg = string.Format(
          BriveVik.Easymap.Aggregation.AggregationAnalysis.AggregationAnalysis_Resources.ErrFmtKeineBerechnungGesetzt,
          analysisName);

        var status = new BriveVik.Common.Xml.XmlStatusInfo(
          BriveVik.Common.Xml.XmlStatusInfoType.Error,
          BriveVik.Easymap.Aggregation.AggregationAnalysis.AggregationAnalysis_Resources.ErrDistriktanalyse,
          strMsg);

        Document.XmlStatusInfoList.Add(status);
      }
      catch (Exception)
      {
        // don't let a status condition bubble up from monitoring code.
      }
    }

    #endregion UI specific
  }
}
