/*
 * Base for analyses that colour map areas from table attributes. It creates a
 * FlaechenfarbungLayer, initialises it from the source layer and hooks the layer's AreaPaint event
 * to OnAreaPaint, which hands each area to the derived Fill. While connected it watches the source
 * logical layer's Invalidated event and queues a re-initialisation for the next layout pass. If
 * the source layer is not ready yet, initialisation subscribes to its ready-state change and
 * returns without connecting. Derived classes supply the properties object, which is persisted as
 * XML and triggers redraws on change.
 */
using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Layers;
using System.Xml.Serialization;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Mapbased
{
  /// <summary>
  /// Klasse für die Flächenfärbung aufgrund von Attributen einer Datentabelle.
  /// </summary>
  public abstract class Flaechenfaerbung : MapBasedAnalysis
  {
    private EinfacheFlaechenfaerbungImpl.FlaechenfaerbungProperties m_props;
    /// <summary>
    /// Returns whether the area is drawn; exceptions thrown here are traced and treated as "not
    /// drawn" by OnAreaPaint.
    /// </summary>
    protected abstract bool Fill(AreaPaintEventArgs args);

    /// <summary>
    /// The logical layer whose Invalidated event is subscribed, or null; Start throws when it is
    /// already set, so Stop must come first.
    /// </summary>
    private ILogicalLayer m_listeningToInvalidation;

    /// <summary>
    /// Konstruktor.
    /// </summary>
    public Flaechenfaerbung()
    {
      // Called from the base constructor, so an override runs before the derived class's
      // constructor body.
      m_props = CreatePropertiesObject();
      m_props.PropertyChanged += new PropertyChangedEventHandler(Props_PropertyChanged);
      this.PendingKlassifizierungAccessChecker = new Layers.PendingUpdateSyncSupport.PendingKlassifizierungAccessChecker(this);
    }
    protected virtual EinfacheFlaechenfaerbungImpl.FlaechenfaerbungProperties CreatePropertiesObject()
    {
      return null;
    }

    /// <summary>
    /// Removes the paint and invalidation subscriptions before the base teardown.
    /// </summary>
    public override void Dispose()
    {
      FlaechenfarbungLayer lay = this.AnalyseLayer as FlaechenfarbungLayer;
      if (lay != null)
      {
        lay.AreaPaint -= OnAreaPaint;
      }
      StopListenToBaseLayerInvalidation();
      base.Dispose();
    }

    #region + per layer +

    protected override void OnLayerChanged(GeographicLayer previousLayer)
    {
      // Invalidation listening is dropped only when the layer actually changed.
      if (previousLayer != this.Layer)
      {
        StopListenToBaseLayerInvalidation();
      }
      base.OnLayerChanged(previousLayer);
    }

    protected override WindowlessComponent CreateSpecificAnalyseLayer()
    {
      FlaechenfarbungLayer lay = (FlaechenfarbungLayer)this.WindowlessComponentFactory.Create(typeof(FlaechenfarbungLayer));
      if (lay == null)
      {
        throw new Exception("Error creating FlaechenfarbungLayer");
      }
      InitializeSpecificAnalyseLayer(lay);
      return lay;
    }

    protected override void InitializeSpecificAnalyseLayer(WindowlessComponent wc)
    {
      // Components of other types are ignored.
      if (!(wc is FlaechenfarbungLayer lay))
      {
        return;
      }
      lay.Analyse = this;

      // Clears any earlier subscription so the Start call below cannot throw.
      StopListenToBaseLayerInvalidation();

      if (m_layer != null)
      {
        IReadyState layAsReadyState = this.GetLayerAsReadyState();
        //workaround for layers in ready state NotReady at this time:
        if (layAsReadyState != null && !layAsReadyState.Ready)
        {
          layAsReadyState.ReadyStateChanged += UpdateLayerAfterReadyStateChange;
          return;
        }

        // The handler is removed before re-initialising so repeated initialisation does not
        // subscribe it twice.
        if (lay.LogicalLayer != null)
        {
          lay.AreaPaint -= this.OnAreaPaint;
        }

        lay.InitializeFromSourceLayer(m_layer);
        // Only area layers can be coloured; any other source layer raises an exception after
        // initialisation.
        if (!(lay.LogicalLayer is ILogicalAreaLayer))
          throw new Exception(MapbasedAnalysis_Resources.OnlyArealayerValidForFlaechenfaerbung);
        lay.AreaPaint += this.OnAreaPaint;

        lay.ForceConnectPaintEvents();
        StartListenToBaseLayerInvalidation();
      }
    }

    private void StopListenToBaseLayerInvalidation()
    {
      if (m_listeningToInvalidation == null)
        return;
      m_listeningToInvalidation.Invalidated -= LogicalLayer_Invalidated;
      m_listeningToInvalidation = null;
    }

    private void StartListenToBaseLayerInvalidation()
    {
      if (m_listeningToInvalidation != null)
        throw new InvalidOperationException();
      m_listeningToInvalidation = m_layer.LogicalLayer;
      m_listeningToInvalidation.Invalidated += LogicalLayer_Invalidated;
    }

    private void LogicalLayer_Invalidated(object sender, InvalidationEventArgs e)
    {
      // Invalidations arriving after deletion or disposal of either layer are ignored.
      if (this.Deleted || m_layer.IsNullOrDeleted() || m_layer.IsDisposed || AnalyseLayer.IsNullOrDeleted())
      {
        return;
      }
      AnalysisGeographicLayer lay = this.AnalyseLayer as AnalysisGeographicLayer;
      if (lay != null)
      {
        // Re-initialisation is queued as a layout action instead of running inside the event.
        lay.AddPerformLayoutAction(() => InitializeSpecificAnalyseLayer(this.AnalyseLayer));
      }
    }

    /// <summary>
    /// Adds no members of its own.
    /// </summary>
    internal class AreaPaintAlwaysEventArgs : AreaPaintEventArgs
    {
      public AreaPaintAlwaysEventArgs(IStylingContext stylingContext, string areaId, uint areaIndex, RectangleF areaBounds) : base(stylingContext, areaId, areaIndex, areaBounds)
      {
      }
    }
    
    #endregion

    public bool OnAreaPaint(object sender, AreaPaintEventArgs args)
    {
      // Returns false without calling Fill when no aggregated table exists or the analysis is
      // deleted.
      if (this.AggregatedTable == null || this.Deleted)
      {
        // Zwischen BriveVik-Analysen-Ebenen 
        // können Verweise bestehen bleiben (analysis2analysis).
        return false;
      }
      try
      {
        return Fill(args);
      }
      catch (Exception ex)
      {
        TraceHelper.TraceError(ex);
        return false;
      }
    }

    [BriveVik.Common.PropertyGrid.LtNestedObject()]
    public EinfacheFlaechenfaerbungImpl.FlaechenfaerbungProperties Properties
    {
      get { return m_props; }
    }

    /// <summary>
    /// The Filled style and a missing brush leave args unchanged. Other styles draw only an
    /// outline: the area brush becomes the pen and the fill is removed.
    /// </summary>
    protected void ApplyProperties(AreaPaintEventArgs args)
    {
      if (Properties == null || Properties.Style == EinfacheFlaechenfaerbungImpl.AreaStyles.Filled || args.Brush == null)
        return;
      float scaler = WindowlessComponentHelper.GetSignatureScaleAdaption(this.AnalyseLayer);

      // Example: BorderWidth 2 with scale adaption 1.5 gives a 3-unit pen; without an analysis
      // layer the factor is 1.
      args.Pen = new Pen(args.Brush, Properties.BorderWidth * ((this.AnalyseLayer != null) ? scaler : 1.0f));
      // Inset alignment keeps the outline stroke inside the area.
      args.Pen.Alignment = PenAlignment.Inset;
      args.Pen.LineJoin = LineJoin.Round;
      args.Brush = null;

      // Set because this method creates a new pen on every call.
      args.ShouldDisposeObjects = true;
    }

    #region XmlSerializable Members

    private void Props_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.Normal);
      InvalidateLayer();
    }

    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
      helper.ReadElements(base.ReadXml);
      // The handler moves from the old properties object to the one read from XML, so only the
      // current object triggers redraws.
      this.m_props.PropertyChanged -= new PropertyChangedEventHandler(Props_PropertyChanged);
      this.m_props = (EinfacheFlaechenfaerbungImpl.FlaechenfaerbungProperties)helper.Read("EF_Properties", this.m_props);
      this.m_props.PropertyChanged += new PropertyChangedEventHandler(Props_PropertyChanged);
    }

    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
      helper.WriteBaseClass(base.WriteXml);
      helper.Write("EF_Properties", this.m_props);
    }
    #endregion


    #region >> IReadyState: Sync with logical Layer pending Properties, Database access

    private Layers.PendingUpdateSyncSupport.PendingKlassifizierungAccessChecker PendingKlassifizierungAccessChecker
    {
      get;
      set;
    }

    /// <summary>
    /// Set in the constructor; the check runs only while a checker is assigned.
    /// </summary>
    protected void CheckAccessKlassifizierung()//protected-aufrufbar in derivaten Klasse, die die Implementierung von Ready kennt und einhält
    {
      if (this.PendingKlassifizierungAccessChecker != null)
      {
        this.PendingKlassifizierungAccessChecker.Check();
      }
    }

    #endregion

  }
}
