/*
 * Holds the drawing and routing settings of a graph analysis: shadow, line caps, start angle,
 * clipping, line display mode, range type and transport mode. Each setter returns early on an
 * equal value, otherwise raises PropertyChanging, stores the value and raises PropertyChanged.
 * Both events are muted while SuspendEvents is above zero, which ReadXml uses while it restores
 * values. Services are fetched through the ServiceRequired event, so lookups give null when no
 * handler answers. RoutingMode is derived from LineDisplayMode and RangeType, and setting it
 * writes those two back; RangeType and TransportMode changes are passed on to a
 * RoutingPropertyValidator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.Maps.Analysis.Common.Converters.Transportation;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.Common.Internal.Routing;
using BriveVik.Maps.Services;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;



namespace BriveVik.Maps.Analysis.Common
{
  [DefaultResourceClass(typeof(GraphanalyseImplementation_Resources))]
  public class GraphanalyseImplementationProperties : IXmlSerializable, IDisposable, INotifyPropertyChanging,
    INotifyPropertyChanged, IServiceProvider, IAllowedTransportation
  {
    private SolidBrush m_brShadow = PredefinedBrushes.Transparent;
    /// <summary>
    /// Shadow offset in centimetres, 0.1 by default; the editor and converter attributes on
    /// CmShadowWidth show it in points.
    /// </summary>
    private float m_fCmSchattenabstand = 0.1f;

    /// <summary>
    /// Null until AllowEditLineDisplayMode first finds a routing service; after that it keeps that
    /// service's answer.
    /// </summary>
    private bool? _allowEditLineDisplayMode;
    /// <summary>
    /// Start angle, 0 by default; the setter only accepts values from -80 to 80.
    /// </summary>
    private float fAusgangswinkel;
    private RangeTypes _rangeType = RangeTypes.Time;
    private string _transportModes = "Car";
    private LineCap m_lineCapStart = LineCap.Round;
    private LineCap m_lineCapEnd = LineCap.ArrowAnchor;
    private LineDisplayModes m_lineDisplayMode;
    /// <summary>
    /// Starts at 0, which is ShowIfOnePointVisible.
    /// </summary>
    private ClippingModes m_clippingMode;

    /// <summary>
    /// A counter rather than a flag, so nested suspensions balance out. While it is above zero,
    /// both change events and the transactional-edit recommendation are skipped.
    /// </summary>
    internal int SuspendEvents;
    /// <summary>
    /// Created in the constructor with this instance, so it is in place before any setter calls it.
    /// </summary>
    private RoutingPropertyValidator _rtPropValidator;

    static GraphanalyseImplementationProperties()
    {
      // Runs once per type, before any instance is created, so the type's property descriptions go
      // through the registered provider.
      LtPropertySpecTypeDescriptionProvider.Register(typeof(GraphanalyseImplementationProperties));
    }

    public GraphanalyseImplementationProperties()
    {
      _rtPropValidator = new RoutingPropertyValidator(this);
    }

    [CategoryRes("Schatten", 6)]
    [LTPropertyRes("Schattenfarbe", Order = 31)]
    [Editor(typeof(ColorAllowTransparencyDropDownEditor), typeof(LTTypeEditor))]
    [TypeConverter(typeof(ColorRGBTypeConverter))]
    public virtual Color ShadowColor
    {
      get { return m_brShadow.Color; }
      set
      {
        // Compares against the getter, so assigning the current color returns without events and
        // without cloning the brush.
        if(ShadowColor == value)
        {
          return;
        }

        RaisePropertyChanging("ShadowColor");

        // Works on a clone before setting Color, so the previously held brush object is not the
        // one modified. At first, that brush is the predefined transparent one.
        m_brShadow = (SolidBrush)m_brShadow.Clone();
        m_brShadow.Color = value;

        RaisePropertyChanged("ShadowColor");
      }
    }

    [CategoryRes("Schatten", 6)]
    [LTPropertyRes("Schattenabstand", Order = 32)]
    [TypeConverter(typeof(SizeFloatConverterCmButShowPt))]
    [Editor(typeof(LineWidthEditorCmButShowPt), typeof(LTTypeEditor))]
    public virtual float CmShadowWidth
    {
      get { return m_fCmSchattenabstand; }
      set
      {
        if(value == CmShadowWidth)
        {
          return;
        }

        RaisePropertyChanging("CmShadowWidth");
        m_fCmSchattenabstand = value;
        RaisePropertyChanged("CmShadowWidth");
      }
    }

    /// <summary>
    /// Asks the IAnalysis service to recommend editing in transactional mode. Nothing happens while
    /// events are suspended. The assert flags a missing service, and ?. then skips the call.
    /// </summary>
    private void NotifyEditInTransactionalModeRecommended()
    {
      if(SuspendEvents > 0)
      {
        return;
      }

      var analysis = this.GetService<IAnalysis>();
      TraceHelper.Assert(analysis != null);
      analysis?.NotifyEditInTransactionalModeRecommended();
    }


    #region LineDisplayMode

    /// <summary>
    /// Retrieves whether code can edit the routing related properties.
    /// </summary>
    /// <remarks>
    /// This property uses the IGraphanalyseRoutingSupport service, if this service
    /// is not provided, the result of this function is 2 (Not allowed)
    /// The response of the service will be cached within this class.
    /// </remarks>
    /// <returns>
    /// 1 : Allowed
    /// 2 : NotAllowed
    /// </returns>
    public int AllowEditLineDisplayMode
    {
      get
      {
        // Once cached, later reads no longer query the service. For example, a service that
        // returned true makes every later read give 1.
        if(_allowEditLineDisplayMode != null)
        {
          return _allowEditLineDisplayMode.Value ? 1 : 2;
        }

        var routingService = this.GetService<IGraphanalyseRoutingSupport>();
        if(routingService == null)
        {
          // The "not allowed" answer is not cached here, so a later read asks again once a
          // ServiceRequired handler supplies the service.
          return 2;
        }

        _allowEditLineDisplayMode = routingService.EnableRoutingSupport();
        return _allowEditLineDisplayMode.Value ? 1 : 2;
      }
    }

    public RangeTypes RangeType
    {
      get { return _rangeType; }
      set
      {
        if(_rangeType == value)
        {
          return;
        }

        RaisePropertyChanging(nameof(RangeType));
        _rangeType = value;
        RaisePropertyChanged(nameof(RangeType));

        // Runs after PropertyChanged, so the validator sees the stored new range type.
        _rtPropValidator.ValidateRangeTypeChanged();
      }
    }

    public LineDisplayModes LineDisplayMode
    {
      get { return m_lineDisplayMode; }
      set
      {
        if((m_lineDisplayMode == value))
        {
          return;
        }

        // Only a change away from Line triggers the recommendation, and it comes before
        // PropertyChanging. Changing to Line does not trigger it.
        if(value != LineDisplayModes.Line)
        {
          NotifyEditInTransactionalModeRecommended();
        }

        RaisePropertyChanging("LineDisplayMode");
        m_lineDisplayMode = value;
        RaisePropertyChanged("LineDisplayMode");
      }
    }

    /// <summary>
    /// RefreshProperties.All is used because this setter changes LineDisplayMode, which the grid
    /// conditions of Ausgangswinkel and TransportMode depend on.
    /// </summary>
    [CategoryRes("Berechnung", 10)]
    [LTPropertyRes("Art", Order = 10, Condition = "AllowEditLineDisplayMode")]
    [RefreshProperties(RefreshProperties.All)]
    public RoutingModes RoutingMode
    {
      get
      {
        // Line always gives Linear, whatever RangeType is.
        if(LineDisplayMode == LineDisplayModes.Line)
        {
          return RoutingModes.Linear;
        }

        // For a route, Distance gives Shortest and any other range type gives Fastest. For
        // example, Route with Time gives Fastest.
        return RangeType == RangeTypes.Distance ? RoutingModes.Shortest : RoutingModes.Fastest;
      }

      set
      {
        // Compares with the derived value. For example, setting Fastest while the mode is already
        // Route with Time changes nothing.
        if(value == RoutingMode) { return; }

        switch(value)
        {
          case RoutingModes.Linear:
            // RangeType is left as it is, so a later switch back to a route mode sets it again
            // explicitly.
            LineDisplayMode = LineDisplayModes.Line;
            break;
          case RoutingModes.Shortest:
            // Called here as well because the LineDisplayMode setter returns early when the mode
            // is already Route. A change of only RangeType would otherwise get no recommendation.
            NotifyEditInTransactionalModeRecommended();
            RangeType = RangeTypes.Distance;
            LineDisplayMode = LineDisplayModes.Route;
            break;
          case RoutingModes.Fastest:
            NotifyEditInTransactionalModeRecommended();
            RangeType = RangeTypes.Time;
            LineDisplayMode = LineDisplayModes.Route;
            break;
        }
      }
    }

    private bool LineDisplayModeIsLine
    {
      // Referenced by name as the grid Condition of Ausgangswinkel.
      get { return m_lineDisplayMode == LineDisplayModes.Line; }
    }
    private bool LineDisplayModeIsRoute
    {
      // Used by AllowEditTransportMode, so transport mode is only editable for routes.
      get { return m_lineDisplayMode == LineDisplayModes.Route; }
    }
    #endregion

    #region IAllowedTransportation Interface:

    IEnumerable<SupportedTransportation> IAllowedTransportation.GetAllowedTransportation()
    {
      // The validator is set in the constructor, so this normally returns its AllowedCombinations.
      return _rtPropValidator?.AllowedCombinations;
    }

    /// <summary>
    /// Failures are traced and reported instead of rethrown, so the returned task completes even
    /// when the validator throws.
    /// </summary>
    internal async Task SetAllowedCombinationsAsync()
    {
      try
      {
        await _rtPropValidator.SetAllowedCombinationsAsync();
      }
      catch(Exception exc)
      {
        exc.TraceAndReportError(true, true);
      }
    }

    [CategoryRes("Berechnung", 10)]
    [LTPropertyRes("TransportMode", Order = 13, Condition = "AllowEditTransportMode")]
    [TypeConverter(typeof(TransportModeConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public string TransportMode
    {
      get { return _transportModes; }
      set
      {
        if(_transportModes == value)
        {
          return;
        }

        RaisePropertyChanging(nameof(TransportMode));
        _transportModes = value;
        RaisePropertyChanged(nameof(TransportMode));

        // The validator runs after the new value is stored and PropertyChanged is raised.
        _rtPropValidator.ValidateTransportModeChanged();
      }
    }

    private int AllowEditTransportMode
    {
      get
      {
        // Returns 0 for any non-route mode. Otherwise it returns the 1 or 2 from
        // AllowEditLineDisplayMode.
        if(!LineDisplayModeIsRoute) { return 0; }
        return AllowEditLineDisplayMode;
      }
    }

    #endregion

    [CategoryRes("Darstellung", 9)]
    [LTPropertyRes("Ausgangswinkel", Order = 11, Condition = "LineDisplayModeIsLine")]
    public float Ausgangswinkel
    {
      get
      {
        return fAusgangswinkel;
      }
      set
      {
        if(value == Ausgangswinkel)
        {
          return;
        }

        // Bounds are inclusive: 80 is accepted and 80.5 throws.
        if(value > 80F || value < -80F)
        {
          // Thrown before PropertyChanging, so a rejected value raises no events and leaves the
          // old angle in place.
          throw new ArgumentOutOfRangeException(nameof(value), GraphanalyseImplementation_Resources.WertMussZwischenMin80UndPlus80Liegen);
        }

        RaisePropertyChanging("Ausgangswinkel");
        fAusgangswinkel = value;
        RaisePropertyChanged("Ausgangswinkel");
      }
    }

    [CategoryRes("Darstellung", 9)]
    [LTPropertyRes("Anfang", Order = 14)]
    [Editor(typeof(LineCapEditor), typeof(LTTypeEditor))]
    [TypeConverter(typeof(NotEditableTypeConverter))]
    public LineCap LineCapStart
    {
      get { return m_lineCapStart; }
      set
      {
        if(value == LineCapStart)
        {
          return;
        }

        RaisePropertyChanging("LineCapStart");
        m_lineCapStart = value;
        RaisePropertyChanged("LineCapStart");
      }
    }

    [CategoryRes("Darstellung", 9)]
    [LTPropertyRes("Ende", Order = 15)]
    [Editor(typeof(LineCapEditor), typeof(LTTypeEditor))]
    [TypeConverter(typeof(NotEditableTypeConverter))]
    public LineCap LineCapEnd
    {
      get { return m_lineCapEnd; }
      set
      {
        if(value == LineCapEnd)
        {
          return;
        }

        RaisePropertyChanging("LineCapEnd");
        m_lineCapEnd = value;
        RaisePropertyChanged("LineCapEnd");
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="ClippingModes"/>, which determines whether the graph will be
    /// visible or not depending on the visibility of the devices.
    /// </summary>
    [CategoryRes("Inseldarstellung", 3)]
    [LTPropertyRes("BedingungFuerDieDarstellung", Order = 20)]
    [TypeConverter(typeof(ClippingModesConverter))]
    public ClippingModes ClippingMode
    {
      get { return m_clippingMode; }
      set
      {
        if(m_clippingMode == value)
        {
          return;
        }

        RaisePropertyChanging("ClippingMode");
        m_clippingMode = value;
        RaisePropertyChanged("ClippingMode");
      }
    }

    public XmlSchema GetSchema()
    {
      // IXmlSerializable expects null here.
      return null;
    }

    /// <summary>
    /// Each attribute is read with the current value as its default, so a missing attribute keeps
    /// the existing setting. Suspending events silences the change events and the transactional
    /// recommendation. The validator calls from RangeType and TransportMode still run.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
      var rh = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);

      SuspendEvents++;
      try
      {
        CmShadowWidth = rh.GetAttribute("CmShadowWidth", CmShadowWidth);
        LineCapStart = rh.GetEnumValue("LineCapStart", LineCapStart);
        LineCapEnd = rh.GetEnumValue("LineCapEnd", LineCapEnd);
        Ausgangswinkel = rh.GetAttribute("Ausgangswinkel", Ausgangswinkel);
        ClippingMode = rh.GetEnumValue("ClippingMode", ClippingMode);
        // LineDisplayMode and RangeType are restored before TransportMode, so the transport mode
        // validation runs against the restored routing state.
        LineDisplayMode = rh.GetEnumValue("LineDisplayMode", LineDisplayMode);
        RangeType = rh.GetEnumValue("RangeType", RangeType);
        TransportMode = rh.GetAttribute("TransportMode", TransportMode);

        // The color is not an attribute. It is handed to the helper as a callback, matching
        // WriteXml, which writes it after WriteBaseClass.
        rh.ReadDelayed("ShadowColor", (Color c) => { ShadowColor = c; });

        rh.ReadElements(null);
      }
      finally
      {
        // Runs even when a setter throws, for example an out-of-range Ausgangswinkel, so events
        // are not left muted.
        SuspendEvents--;
      }
    }

    /// <summary>
    /// Attribute names must match those read in ReadXml, or values fall back to their defaults on
    /// load.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
      var wh = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);

      wh.WriteAttributeString("CmShadowWidth", CmShadowWidth);
      wh.WriteEnumValue<LineCap>("LineCapStart", LineCapStart);
      wh.WriteEnumValue<LineCap>("LineCapEnd", LineCapEnd);
      wh.WriteAttributeString("Ausgangswinkel", Ausgangswinkel);
      wh.WriteEnumValue<ClippingModes>("ClippingMode", ClippingMode);
      wh.WriteEnumValue<LineDisplayModes>("LineDisplayMode", LineDisplayMode);
      wh.WriteEnumValue<RangeTypes>("RangeType", RangeType);
      wh.WriteAttributeString("TransportMode", TransportMode);

      wh.WriteBaseClass(null);

      wh.Write("ShadowColor", ShadowColor);
    }

    public void Dispose()
    {
      // Only the change-event subscribers are dropped; ServiceRequired handlers stay attached.
      PropertyChanging = null;
      PropertyChanged = null;
    }


    #region INotifyPropertyChanging Interface
    public event PropertyChangingEventHandler PropertyChanging;

    /// <summary>
    /// Raises the <see cref="PropertyChanging"/> event.
    /// </summary>
    /// <param name="propertyName">Name of the changing property</param>
    protected void RaisePropertyChanging(string propertyName)
    {
      // Shared gate with RaisePropertyChanged, driven by SuspendEvents.
      if(SuspendEvents > 0)
      {
        return;
      }

      if(PropertyChanging != null)
      {
        PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises the <see cref="PropertyChanged"/> event.
    /// </summary>
    /// <param name="propertyName">Name of the changed property</param>
    protected void RaisePropertyChanged(string propertyName)
    {
      if(SuspendEvents > 0)
      {
        return;
      }

      if(PropertyChanged != null)
      {
        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }
    }
    #endregion

    #region IServiceProvider (via Dependent's property) Member
    /// <inheritdoc cref="IServiceProvider" />
    public event ServiceRequiredEventHandler ServiceRequired;

    // ReSharper disable once ParameterHidesMember
    object IServiceProvider.GetService(Type serviceType)
    {
      // With no handler, lookups give null. AllowEditLineDisplayMode then returns 2, and
      // NotifyEditInTransactionalModeRecommended skips its call.
      if(ServiceRequired == null)
      {
        return null;
      }

      var args = new ServiceRequiredEventArgs(serviceType);
      ServiceRequired(this, args);
      // Whatever ServiceInstance the handlers left on the args is returned, or null if none set
      // it.
      return args.ServiceInstance;
    }

    #endregion

    /// <summary>
    /// Konvertiert ClippingModes von und nach Klartext
    /// </summary>
    public class ClippingModesConverter : KlartextTypeConverter
    {
      /// <summary>
      /// Enum values and display texts are paired by position, so both arrays must stay in the same
      /// order.
      /// </summary>
      public ClippingModesConverter()
        : base(new object[]{ClippingModes.ShowIfOnePointVisible, 
                            ClippingModes.ShowIfBothPointsVisible,
                            ClippingModes.ShowIfStartpointVisible,
                            ClippingModes.ShowIfEndpointVisible},
               new[]{GraphanalyseImplementation_Resources.ClippingModes_ShowIfOnePointVisible, 
                     GraphanalyseImplementation_Resources.ClippingModes_ShowIfBothPointsVisible,
                     GraphanalyseImplementation_Resources.ClippingModes_ShowIfStartpointVisible,
                     GraphanalyseImplementation_Resources.ClippingModes_ShowIfEndpointVisible})
      {}
    }

    /// <summary>
    /// The values are explicit, and 0 is the default of the clipping mode field.
    /// </summary>
    public enum ClippingModes
    {
      /// <summary>
      /// Shows the graph, if at least one device is visible.
      /// </summary>
      ShowIfOnePointVisible = 0,
      /// <summary>
      /// Shows the graph, if both devices are visible.
      /// </summary>
      ShowIfBothPointsVisible = 1,
      /// <summary>
      /// Shows the graph, if the first device is visible.
      /// </summary>
      ShowIfStartpointVisible = 2,
      /// <summary>
      /// Shows the graph, if the second device is visible.
      /// </summary>
      ShowIfEndpointVisible = 3,
      /// <summary>
      /// Clips in detail: the graph is shown if at least one device is visible.
      /// </summary>
      DetailClipping = 4
    }
  }
}
