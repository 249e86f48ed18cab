/*
 * Defines the map components of this module: an area that holds map layers and decides which
 * objects may be inserted into it, a layer restricted to area-text logical layers, and a general
 * map layer. Insert checks compare the projection settings of an incoming layer, or of each
 * physical map a factory would build, with the area's own. Depending on flags, they also accept
 * affine-similar projections or reprojection. Area and layer both keep exclusive and uniform
 * visibility group names, raise change notifications on edits, and store them as XML attributes
 * ahead of the base class content. The layer also brackets its drawing with performance-monitor
 * actions and picks a default report-visibility flag from the kind of its logical layer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using C1.Win.C1FlexGrid;

using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Serialization;
using BriveVik.Common.Utilities;
using BriveVik.Common.Winforms;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Winforms.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.VectorTiles;
using BriveVik.Maps.VectorTiles.Styles;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Factories;

using PointF = BriveVik.Drawing.PointF;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.WindowlessComponents;
using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;

using BriveVik.Common.Help;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Easymap.Controls.WindowlessComponents.StylesEditor;

using CompoundLayer = BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer;
using GeographicLayerDataSource = BriveVik.WindowlessComponents.Special.Predefined.GeographicLayerDataSource;
using IDataRecord = System.Data.IDataRecord;
using MapObjectWrapper = BriveVik.WindowlessComponents.Special.Predefined.MapObjectWrapper;


#pragma warning disable 0618

/// <summary>
/// Kartenobjekt
/// </summary>
[LTHelp("Kartenobjekt")]
[Editor(typeof(EMGeographicAreaEditor), typeof(WinformsPropertyPageEditor))]
public class EMGeographicArea : GeographicArea, IXmlSerializable, IVisibilityGroup
{
    /// <summary>
    /// Optional reference point for the coordinates-per-meter calculation; null lets the base class
    /// choose its own point. Write it through the property so that a change triggers a
    /// recalculation.
    /// </summary>
    private PointF? m_coordinateForCoordinatesPerMeterCalculation = null;

    #region Constructor
    /// <summary>
    /// Runs once before the type is first used, so the registration is in place before any property
    /// grid inspects an instance.
    /// </summary>
    static EMGeographicArea()
    {
        //	Property übersetzung / Description
        LtPropertySpecTypeDescriptionProvider.Register(typeof(EMGeographicArea));
    }

    public EMGeographicArea()
    {
        // The caption is built from the localized resource text followed by " 1".
        this.Caption = String.Format("{0} 1", WindowlessComponents_Resources.Karte);
		this.Commands.UpdateCommands += Commands_UpdateCommands;
	}
	#endregion
	#region Commands

	private void Commands_UpdateCommands(object sender, EventArgs e)
	{
    }

	#endregion

    /// <summary>
    /// Hides the base member with a getter only, so this type exposes the path read-only under its
    /// own LTProperty attribute.
    /// </summary>
    [LTPropertyAttribute("Pfad", "")]
    public new string Path => base.Path;

	#region CanInsertInto/ CanInsertObject
	/// <summary>
	/// Areas cannot be nested: any GeographicArea container is refused before the base rules are
	/// consulted.
	/// </summary>
	public override bool CanInsertInto(WindowlessContainer container)
    {
        if (container is GeographicArea)
        {
            return false;
        }
        return base.CanInsertInto(container);
    }

    /// <summary>
    /// Null is refused. Element factories whose inner type or instance is an area or a Lupe are
    /// refused. A wrapped layer is judged by the projection rules. A GeographicLayerFactory passes
    /// only if every physical map it would build passes. Any other object is accepted.
    /// </summary>
    public override bool CanInsertObject(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        ElementFactory ef = obj as ElementFactory;
        if (ef != null)
        {
            // Without an inner type the factory's product cannot be judged, so it is refused
            // outright.
            if (ef.GetInnerType() == null)
            {
                return false;
            }
            if (TypeHelpers.MatchType(ef.GetInnerType(), typeof(GeographicArea)))
            {
                return false;
            }
            if (TypeHelpers.MatchType(ef.GetInnerType(), typeof(Lupe)))
            {
                return false;
            }
            // Inner objects of other kinds fall through to the factory test below and, failing
            // that, to the final accept.
            if (ef.InnerObject != null)
            {
                if (ef.InnerObject is GeographicArea)
                {
                    return false;
                }
                else if (ef.InnerObject is Lupe)
                {
                    return false;
                }
                else if (ef.InnerObject is GeographicLayer)
                {
	                GeographicLayer gl = (ef.InnerObject as GeographicLayer)!;
                    //	reprojection erlaubt. Hier nur testen ob es überhaupt eine gemeinsame
                    //	Projektion gibt
                    if (ProjectionSettings != null && AssemblyGlobalProperties.AllowReprojectLayers)
	                    return CouldFindCommonProjection(gl.LogicalLayer);
                    // The reprojection test above returns its own result, so the affine and strict
                    // tests run only when the area has no projection settings or reprojection is
                    // globally off.
                    if(AcceptSimilarProjections)
                    {
                        // A non-null matrix means an affine mapping between the two projections
                        // exists, which is enough here.
                        Matrix m1 = GetProjectionAffineTransform(gl.LogicalLayer, this);
                        return m1 != null;
                    }
                    // Strict fallback: both projection settings must be equal according to
                    // ProjectionComparer.
                    return ProjectionComparer.Instance.Equals(gl.LogicalLayer.ProjectionSettings, ProjectionSettings);
                }
            }
        }
        GeographicLayerFactory glf = obj as GeographicLayerFactory;
        if (glf != null)
        {
            // A null result means the factory cannot build maps for this area, and the factory is
            // refused.
            GeographicLayerFactory._PhysicalMaps w = glf.CreatePhysicalMaps(this);
            if (w != null)
            {
                // Counts accepted maps; all must pass. Example: 3 maps with 2 accepted give 2 !=
                // 3, so the result is false. An empty map list gives 0 == 0, so it is accepted.
                int cnt = 0;
                foreach (IPhysicalMap thism in w.Maps)
                {
                    // Order per map: affine similarity first. Then reprojection, when both the
                    // global flag and the factory flag allow it. Otherwise strict equality. When
                    // reprojection is allowed but fails, strict equality is not tried.
                    if (AcceptSimilarProjections)
                    {
                        Matrix m1 = GetProjectionAffineTransform(thism, this);
                        if (m1 != null)
                        {
                            ++cnt;
                            continue;
                        }
                    }
                    if (AssemblyGlobalProperties.AllowReprojectLayers && glf.AllowReprojectLayers && thism != null)
                    {
	                    bool wr = CouldFindCommonProjection(thism);
	                    if (wr)
		                    ++cnt;
                    }
                    else if (ProjectionComparer.Instance.Equals(thism.ProjectionSettings, ProjectionSettings))
                    {
                        ++cnt;
                    }
                }
                if (cnt == w.Maps.Count)
                {
	                return true;
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decision table: neither side projected gives true; exactly one projected gives false; both
    /// equal gives true. When they differ, the global reprojection flag must be on and the layer
    /// must implement IGeoProjectionSupport with SupportsProjecting.
    /// </summary>
    private bool CouldFindCommonProjection(ILogicalLayer ll)
    {
	    // A lifted comparison with null yields false, so missing settings, an empty settings list
	    // or a null layer all count as not projected.
	    var thisHasProjection = (0 < ProjectionSettings?.Count);
	    var llHasProjection = (0 < ll?.ProjectionSettings?.Count);
        //	beide nicht projiziert - dann akzeptabel
	    if (!thisHasProjection && !llHasProjection)
		    return true;
	    if (!(thisHasProjection && llHasProjection))
		    return false;
        //	gleiche Projektion - OK
		if (ProjectionComparer.Instance.Equals(ProjectionSettings, ll?.ProjectionSettings))
			return true;
        //	sind ungleich - schauen ob reprojection erlaubt ist
		if (!AssemblyGlobalProperties.AllowReprojectLayers)
			return false;
        //	Reprojekt erlaubt. Schauen ob der LL das kann.
		if(ll is not IGeoProjectionSupport gps)
			return false;
		return gps.SupportsProjecting;
    }

    /// <summary>
    /// Flattens a single level: a compound layer yields its direct children, and a nested compound
    /// among them is yielded as it is. Any other layer yields itself. The iterator is lazy.
    /// </summary>
    private static IEnumerable<ILogicalLayer> ExtractCompoundLayers(ILogicalLayer logicalLayer)
    {
        BaseCompoundLayer cl = (logicalLayer as BaseCompoundLayer)!;
        if (cl != null)
        {
	        foreach (ILogicalLayer ll1 in cl.Layers)
	        {
		        yield return ll1;
	        }
        }
        else
        {
	        yield return logicalLayer;
        }
    }

    /// <summary>
    /// Skips null physical layers, enumerates each layer's logical layers with default arguments
    /// and flattens compound layers one level.
    /// </summary>
    private static IEnumerable<ILogicalLayer> GetAllLogicalLayers(IPhysicalMap pm)
    {
        return from _pl in (from _pl in pm.PhysicalLayers.Cast<IPhysicalLayer>()
			where _pl.IsNotNull()
			select _pl)
            from _ll in _pl.GetLogicalLayers(EnumerateLogicalLayerArgs.Default)
            from _cll in ExtractCompoundLayers(_ll)
	select _cll;
    }
    
    /// <summary>
    /// A null map throws. The first logical layer that fails stops the check. A map with no logical
    /// layers passes.
    /// </summary>
    private bool CouldFindCommonProjection(IPhysicalMap pm)
    {
        if (pm == null)
        {
            throw new ArgumentNullException();
        }
        List<ILogicalLayer> lls = new List<ILogicalLayer>(GetAllLogicalLayers(pm));
        foreach (ILogicalLayer ll in lls)
        {
            if (!CouldFindCommonProjection(ll))
            {
                return false;
            }
        }
        return true;
    }
    #endregion

    /// <summary>
    /// Ignores senders that are not menu items, or whose Tag does not hold a WindowlessComponent.
    /// Otherwise it selects the component stored in the Tag.
    /// </summary>
    private void Itm_Click(object sender, EventArgs e)
    {
        ToolStripMenuItem itm = sender as ToolStripMenuItem;
        if (itm == null)
        {
            return;
        }
        WindowlessComponent wc = itm.Tag as WindowlessComponent;
        if (wc == null)
        {
            return;
        }
        wc.Select(false);
    }

	#region CoordinateForCoordinatesPerMeterCalculation
	/// <summary>
	/// The setter ignores equal values, including null to null, so RecalcCoordinatesPerMeter runs
	/// only on a real change.
	/// </summary>
	public PointF? CoordinateForCoordinatesPerMeterCalculation
	{
		get { return m_coordinateForCoordinatesPerMeterCalculation; }
		set
		{
			PointF? newCoord = value;
			PointF? oldCoord = m_coordinateForCoordinatesPerMeterCalculation;
			if (newCoord == oldCoord)
				return;
			m_coordinateForCoordinatesPerMeterCalculation = value;
			RecalcCoordinatesPerMeter();
		}
	}

	/// <summary>
	/// When a reference coordinate is set and a projection object exists, the stored coordinate
	/// goes through Retransform. A coordinate set without a projection object is ignored and the
	/// base point is used.
	/// </summary>
	protected override PointF? GetCoordinateForCoordinatesPerMeterCalculation()
	{
		PointF? strt = CoordinateForCoordinatesPerMeterCalculation;
		if(strt!=null)
		{
			if (ProjectionObject!=null)
			{
				var pt = ProjectionObject.Retransform(CoordinateForCoordinatesPerMeterCalculation.Value);
				return pt;
			}
		}
		return base.GetCoordinateForCoordinatesPerMeterCalculation();
	}
	#endregion


	#region VisibilityGroup
	/// <summary>
	/// Group names shared by the visibility-group logic; null means no group, matching
	/// DefaultVisibilityGroup.
	/// </summary>
	private string _GroupExclusive = null;
	private string _GroupUniform = null;

	/// <summary>
	/// Setter notifies with the old and new value only when the string actually differs, using
	/// ordinal equality.
	/// </summary>
	public string GroupExclusive
	{
		get { return _GroupExclusive; }
		set
		{
			string oldValue = _GroupExclusive;
			_GroupExclusive = value;
			if (_GroupExclusive != oldValue)
				this.RaisePropertyChanged(ChangeCategory.Data, "GroupExclusive", oldValue, _GroupExclusive);
		}
	}
	public string GroupUniform
	{
		get { return _GroupUniform; }
		set
		{
			string oldValue = _GroupUniform;
			_GroupUniform = value;
			if (_GroupUniform != oldValue)
				this.RaisePropertyChanged(ChangeCategory.Data, "GroupUniform", oldValue, _GroupUniform);
		}
	}
	public const string DefaultVisibilityGroup = null;


	#endregion

	#region XML

	#region IXmlSerializable Members
	XmlSchema IXmlSerializable.GetSchema()
	{
		return base.GetSchema();
	}

	/// <summary>
	/// The asserts expect a freshly built instance with no groups set. Missing attributes give
	/// null. Attributes are read while the reader is on the start element, and only then are the
	/// child elements passed to the base reader.
	/// </summary>
	void IXmlSerializable.ReadXml(XmlReader reader)
	{
		LTXmlReaderHelper xmlHelper = new LTXmlReaderHelper(reader);
		TraceHelper.Assert(_GroupExclusive == null, false);
		_GroupExclusive = xmlHelper.GetAttribute("GroupExclusive", null);
		TraceHelper.Assert(_GroupUniform == null, false);
		_GroupUniform = xmlHelper.GetAttribute("GroupUniform", null);

		xmlHelper.ReadElements(new XmlReaderDelegate(base.ReadXml));
	}

	/// <summary>
	/// Attributes are written before the base content, because an XmlWriter accepts attributes only
	/// before child elements.
	/// </summary>
	void IXmlSerializable.WriteXml(XmlWriter writer)
	{
		LTXmlWriterHelper xmlHelper = new LTXmlWriterHelper(writer);
		xmlHelper.WriteAttributeString("GroupExclusive", _GroupExclusive);
		xmlHelper.WriteAttributeString("GroupUniform", _GroupUniform);
		xmlHelper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
	}
	#endregion

	#endregion

}

/// <summary>
/// Layer whose logical layer must be an area-text layer; it also holds an analysis object and a
/// macro-page delegate for other code to use.
/// </summary>
[Editor(typeof(EMGeographicAreatextLayerEditor), typeof(WinformsPropertyPageEditor))]
public class EMGeographicAreatextLayer : EMGeographicLayer
{

    /// <summary>
    /// Null is allowed and clears the layer; any other non-area-text layer throws ArgumentException
    /// before the base is touched.
    /// </summary>
    public override void SetLogicalLayer(ILogicalLayer ll)
    {
        if (ll is not null && ll is not ILogicalAreatextLayer)
        {
            throw new ArgumentException();
        }
        base.SetLogicalLayer(ll);
    }

    /// <summary>
    /// Typed view of the base layer. Null passes through, and another type in the base would make
    /// the explicit cast throw InvalidCastException.
    /// </summary>
    public new ILogicalAreatextLayer LogicalLayer => (ILogicalAreatextLayer)base.LogicalLayer;

	#region AreatextAnalysis
	private AreatextAnalysis m_analysis;
    public AreatextAnalysis AreatextAnalysis
    {
        get
        {
            return m_analysis;
        }
        set
        {
            m_analysis = value;
        }
    }
	#endregion

	#region CreateArealLayerAnalysisMacroPage
	/// <summary>
	/// Only stored here; this class never invokes the delegate.
	/// </summary>
	private CreateAreatextAnalysisMacroPage m_AreatextAnalysisMacroPageDelegate = null;
    public CreateAreatextAnalysisMacroPage CreateAreatextAnalysisMacroPage
    {
        get
        {
            return m_AreatextAnalysisMacroPageDelegate;
        }
        set
        {
            m_AreatextAnalysisMacroPageDelegate = value;
        }
    }
	#endregion

}

/// <summary>
/// Map layer that adds drawing performance tracking, report-visibility defaults, visibility groups,
/// a styles editor service and extra insert rules for user containers and light compound layers.
/// </summary>
[PreventNumbering, LTHelp("Kartenebene")]
[Editor(typeof(EMGeographicLayerEditor), typeof(WinformsPropertyPageEditor))]
public class EMGeographicLayer : GeographicLayer, IXmlSerializable, IReportVisibilityEx, IVisibilityGroup
{
	#region Constructor
	static EMGeographicLayer()
    {
        //	Property übersetzung / Description
        LtPropertySpecTypeDescriptionProvider.Register(typeof(EMGeographicLayer));
    }

    public EMGeographicLayer()
    {
        // Every change of logical layer re-runs the decoration check below.
        LogicalLayerChanged += EMGeographicLayer_LogicalLayerChanged;
		Commands.UpdateCommands += Commands_UpdateCommands;
	}
	#endregion

    /// <summary>
    /// Point, point-structure and district-location text layers always allow custom signature
    /// scaling. Other layers allow it only when they implement IMetricStyleSupport and it reports
    /// support. For example, a plain area layer without that interface gives false.
    /// </summary>
    private bool AllowCustomSignatureScaling
    {
        get
        {
            if (!(LogicalLayer is ILogicalPointLayer)&& !(LogicalLayer is PointStructureLogicalLayer)&&!(LogicalLayer is DistrictLocationsTextLayer))
            {
                return LogicalLayer is IMetricStyleSupport ms && ms.SupportsMetricStyles();
            }
            return true;
        }
    }
	/// <summary>
	/// When scaling is not allowed, no controller is created at all.
	/// </summary>
	protected override void CreateCustomSignatureScalingController()
    {
        if(!AllowCustomSignatureScaling)
        {
            return;
        }
        base.CreateCustomSignatureScalingController();
    }

    #region Commands

    private void Commands_UpdateCommands(object sender, EventArgs e)
    {
    }

    #endregion

    /// <summary>
    /// Only sets the lock for decoration layers; switching later to another kind of layer leaves
    /// LockChilds as it was.
    /// </summary>
    private void EMGeographicLayer_LogicalLayerChanged(object sender, LogicalLayerChangedEventArgs e)
    {
        if (LogicalLayer is ILogicalDecorationLayer)
        {
            LockChilds = true;
        }
    }

    protected override string GetObjectEditHints()
    {
        return WindowlessComponents_Resources.Description_Karte;
    }

    /// <summary>
    /// Border-text layers inside a CompoundLayer show the parent's caption. The setter always
    /// writes the layer's own caption, so in that case get does not return what was set.
    /// </summary>
    public override string Caption {
        get
        {
            if (LogicalLayer is ILogicalBordertextLayer)
            {
                if (Parent is CompoundLayer)
                {
                    return ((LTComponent)Parent).Caption;
                }
            }
            return base.Caption;
        }
        set => base.Caption = value;
    }

    /// <summary>
    /// The same text goes to BeginAction and EndAction so the two calls pair up; Caption is read
    /// anew on each call.
    /// </summary>
    private string GetPerformanceMonitorMessage()
    {
        return string.Format("Zeichnen von {0}", Caption);
    }

    #region PerformanceMonitor
    /// <summary>
    /// Each access does a fresh service lookup; the drawing hooks below still check for null before
    /// use.
    /// </summary>
    public IPerformanceMonitor PerformanceMonitor
    {
        get
        {
            IPerformanceMonitor w = this.GetService<IPerformanceMonitor>();
            TraceHelper.Assert(w != null, false);
            return w;
        }
    }

    /// <summary>
    /// Monitoring starts after the base begin and, in the end hook, stops before the base end, so
    /// the timed action nests inside the base bracket.
    /// </summary>
    protected override void internalBeginDrawContent(PaintArgs e)
    {
        base.internalBeginDrawContent(e);
        if (PerformanceMonitor != null)
        {
            PerformanceMonitor.BeginAction(GetPerformanceMonitorMessage());
        }
    }

    protected override void internalEndDrawContent(PaintArgs e)
    {
        if (PerformanceMonitor != null)
        {
            PerformanceMonitor.EndAction(GetPerformanceMonitorMessage(), null);
        }
        base.internalEndDrawContent(e);
    }
    #endregion

    /// <summary>
    /// Each request for the StylesEditor service returns a new EMStylesEditor bound to this layer;
    /// other services go to the base.
    /// </summary>
    protected override object InternalGetService(Type serviceType)
    {
        if (serviceType == typeof(BriveVik.Maps.Layout.Styles.UI.StylesEditor))
        {
            return new EMStylesEditor(this);
        }
        return base.InternalGetService(serviceType);
    }

    #region ShowInReportUmgebung
    /// <summary>
    /// Defaults to false until ReadXml or SetDefShowInReportumgebung sets it.
    /// </summary>
    private bool m_bShowInReportumgebung = false;
    public bool ShowIfPartialReportUmgebung
    {
        get
        {
            return m_bShowInReportumgebung;
        }
        set
        {
            m_bShowInReportumgebung = value;
        }
    }

    /// <summary>
    /// default Show in Reportumgebung setzen
    /// </summary>
    public static void SetDefShowInReportumgebung(GeographicLayer gl)
    {
        // Only acts on an EMGeographicLayer that has a logical layer. Area-text layers, area
        // layers and aggregation layers get false, except that AggregationBorderLayer stays true.
        // All other layers get true.
        EMGeographicLayer emgl = gl as EMGeographicLayer;
        if (emgl == null || emgl.LogicalLayer == null)
        {
            return;
        }
        bool defValue = true;
        if (gl.LogicalLayer is ILogicalAreatextLayer)
        {
            defValue = false;
        }
        else if (gl.LogicalLayer is ILogicalAreaLayer)
        {
            defValue = false;
        }
        else if (gl.LogicalLayer is AggregationBaseLayer)
        {
            if (!(gl.LogicalLayer is AggregationBorderLayer))
            {
                defValue = false;
            }
        }

        emgl.ShowIfPartialReportUmgebung = defValue;
    }
    #endregion

    /// <summary>
    /// Child map objects of this layer are created as EMMapObjectWrapper.
    /// </summary>
    protected override MapObjectWrapper InternalCreateChild()
    {
        return new EMMapObjectWrapper();
    }

    /// <summary>
    /// A DoNotResize user container inside an area, and a light compound layer with an area, are
    /// accepted when their area's own CanInsertInto accepts this container. Otherwise the base
    /// rules apply, and an area layer already placed in one area cannot move to another.
    /// </summary>
    public override bool CanInsertInto(WindowlessContainer container)
    {
        if (container is EMUserContainer uc)
        {
            if (uc.Parent is GeographicArea && uc.ResizeMode == UserContainerResizeMode.DoNotResize && ((WindowlessComponent)uc.Parent).CanInsertInto(container))
                return true;
        }
        if (container is EMCompoundLayerLight ecl)
        {
            if (ecl.GeographicArea != null && ecl.GeographicArea.CanInsertInto(container))
                return true;
        }

        if (!base.CanInsertInto(container))
        {
            return false;
        }
        // Containers that pass the base check are expected to be areas.
        TraceHelper.Assert(container is GeographicArea, false);
        if (LogicalLayer is ILogicalAreaLayer)
        {
            if (Parent is GeographicArea && Parent != container)
            {
                return false;
            }
            return true;
        }
        return true;
    }

    #region XML

    #region IXmlSerializable Members
    XmlSchema IXmlSerializable.GetSchema()
    {
        return base.GetSchema();
    }

    /// <summary>
    /// The report flag is taken only when its attribute exists. Otherwise the default is computed
    /// after the base elements are read, so the type check sees the logical layer once loading has
    /// finished.
    /// </summary>
    void IXmlSerializable.ReadXml(XmlReader reader)
    {
        LTXmlReaderHelper xmlHelper = new LTXmlReaderHelper(reader);

        bool exists = xmlHelper.GetAttribute("ShowInReportumgebung") != null;

        if (exists)
        {
            m_bShowInReportumgebung = xmlHelper.GetAttribute("ShowInReportumgebung", m_bShowInReportumgebung);
        }
        TraceHelper.Assert(_GroupExclusive == null, false);
        _GroupExclusive = xmlHelper.GetAttribute("GroupExclusive", null);
        TraceHelper.Assert(_GroupUniform == null, false);
        _GroupUniform = xmlHelper.GetAttribute("GroupUniform", null);

        xmlHelper.ReadElements(new XmlReaderDelegate(base.ReadXml));

        if (!exists)
        {
            SetDefShowInReportumgebung(this);
        }
    }

    void IXmlSerializable.WriteXml(XmlWriter writer)
    {
        LTXmlWriterHelper xmlHelper = new LTXmlWriterHelper(writer);
        // The flag is always written, so a reload keeps the saved value instead of recomputing the
        // default.
        xmlHelper.WriteAttributeString("ShowInReportumgebung", m_bShowInReportumgebung);
        xmlHelper.WriteAttributeString("GroupExclusive", _GroupExclusive);
        xmlHelper.WriteAttributeString("GroupUniform", _GroupUniform);
        xmlHelper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
	}
	#endregion

	#endregion

	/// <summary>
	/// False only for a dead-border layer that is not also a topo-border layer. Example: dead only
	/// gives false; dead and topo gives true; neither gives true.
	/// </summary>
	public bool AllowSearch
    {
        get
        {
            bool dead_border = LogicalLayer is ILogicalDeadBorderLayer;
            bool topo_border = LogicalLayer is ILogicalTopoBorderLayer;
            return !dead_border || topo_border;
        }
    }

    #region CustomHierarchicalRootsRequested-Event
    public delegate void CustomHierarchicalRootsRequestedHandler(object sender, CustomHierarchicalRootsRequestedArgs e);
    /// <summary>
    /// Carries the root collection so subscribers can add their own hierarchy roots to it.
    /// </summary>
    public class CustomHierarchicalRootsRequestedArgs
    {
        public CustomHierarchicalRootsRequestedArgs(HierarchicalRootNodeCollection roots)
        {
            Roots = roots;
        }

        public HierarchicalRootNodeCollection Roots { get; private set; }
    }

    public event CustomHierarchicalRootsRequestedHandler CustomHierarchicalRootsRequested;
    /// <summary>
    /// The base roots are added first, so subscribers see them and can extend the list.
    /// </summary>
    protected override void InternalEnumHierarchicalRoots(HierarchicalRootNodeCollection roots)
    {
        base.InternalEnumHierarchicalRoots(roots);
        CustomHierarchicalRootsRequested?.Invoke(this, new CustomHierarchicalRootsRequestedArgs(roots));
    }
    #endregion
    #region CreateGeographicLayerDataSource
    /// <summary>
    /// Melrania area-text layers get a dedicated data source with generated columns; every other
    /// layer uses the base source.
    /// </summary>
    protected override GeographicLayerDataSource CreateGeographicLayerDataSource()
    {
        if (LogicalLayer is MelraniaAreatextLayer)
        {
            BriveVik.Easymap.Melrania.Customizing.EMMelraniaAreatextDataSource ds = new BriveVik.Easymap.Melrania.Customizing.EMMelraniaAreatextDataSource(this);
            ds.AutoGenerateColumns();
            return ds;
        }
        return base.CreateGeographicLayerDataSource();
    }
    #endregion

    #region InternalInitializeGeographicLayerDataSource
    /// <summary>
    /// Adds a row-index column whatever the base returned. The Contains check keeps repeated
    /// initialization from adding it twice. A null source returns the base result unchanged.
    /// </summary>
    protected override bool InitializeGeographicLayerDataSource(GeographicLayerDataSource ds)
    {
        bool bInitialized = base.InitializeGeographicLayerDataSource(ds);
        if (ds == null)
        {
            return bInitialized;
        }
        if (!ds.Columns.Contains("__RowIndex"))
        {
            ds.Columns.Add(new BriveVik.Data.Common.Columns.RowIndexColumn());
        }
        return bInitialized;
    }
    #endregion

    public override System.Collections.IList GetList()
    {
        return base.GetList();
    }

    #region Visibility Support
    /// <summary>
    /// Closes the map of every found layer whose logical layer is refreshable and reports
    /// CanRefresh; ReopenRefreshableMaps applies the same filter to reopen them.
    /// </summary>
    public static void CloseRefreshableMaps(ILTContainer root)
    {
        List<GeographicLayer> gls = LTComponentHelper.FindByType<GeographicLayer>(root, true);
        foreach (GeographicLayer gl in gls)
        {
            if (gl.LogicalLayer is IRefreshableMap rm && rm.CanRefresh)
            {
                rm.CloseMap();
            }
        }
    }

    public static void ReopenRefreshableMaps(ILTContainer root)
    {
	    var gls = LTComponentHelper.FindByType<GeographicLayer>(root, true);
	    foreach (var gl in from gl in gls
		    where gl.LogicalLayer is IRefreshableMap { CanRefresh: true }
		    select gl) 
	    {
		    ((IRefreshableMap) gl.LogicalLayer!).ReopenMap();
	    }
    }
    #endregion


	#region VisibilityGroup
	/// <summary>
	/// Same group semantics as on the area: null means no group, and the setters notify only on
	/// change.
	/// </summary>
	private string _GroupExclusive = null;
	private string _GroupUniform = null;
	public string GroupExclusive
	{
		get { return _GroupExclusive; }
		set
		{
			string oldValue = _GroupExclusive;
			_GroupExclusive = value;
			if (_GroupExclusive != oldValue)
				this.RaisePropertyChanged(ChangeCategory.Data, "GroupExclusive", oldValue, _GroupExclusive);
		}
	}
	public string GroupUniform
	{
		get { return _GroupUniform; }
		set
		{
			string oldValue = _GroupUniform;
			_GroupUniform = value;
			if (_GroupUniform != oldValue)
				this.RaisePropertyChanged(ChangeCategory.Data, "GroupUniform", oldValue, _GroupUniform);
		}
	}
	public const string DefaultVisibilityGroup = null;
	#endregion
}
#pragma warning restore 0618
