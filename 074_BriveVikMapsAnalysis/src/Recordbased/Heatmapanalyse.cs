/*
 * Builds a heatmap from record data: each geocoded record becomes a SymbolInfo midpoint carrying a
 * numeric color base value, and a HeatmapanalyseImplementation turns those midpoints into images,
 * pseudo-aggregated values and a cumulative value at a point. Midpoints are cached per mask and
 * projection. Changes to data columns, to implementation properties or to the Klassifizierung
 * invalidate the cache or raise the m_bMustInitValues flag, so InitValues runs again before data
 * is next read. The result table gains a cumulative column that takes over the caption and format
 * of the color column and hides that column. Tooltip tags for the cumulative value and for
 * distance are resolved against the layer's current tooltip point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Conversion;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Enumerators;
using BriveVik.Data.FormatSettings;
using BriveVik.Data.Matching.Tags;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using BriveVik.Maps.Analysis.Data.ResultTables.Columns;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Maps.Analysis.Layers.PendingUpdateSyncSupport;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.Recordbased
{
  /// <summary>
  /// The implementation is always attached through SetHeatmapanalyseImplementation, which binds its
  /// change events and service provider to this analysis; most other members either feed it
  /// midpoints or react to its events.
  /// </summary>
  public class Heatmapanalyse : RecordbasedAnalysis, IHeatmapanalyse, IKlassifizierteAnalyseImplementationProvider, IIconProvider, IResetable
  {
    /// <summary>
    /// Index der Farb-Datenspalte.
    /// </summary>
    public const int FARBE = 0;

    /// <summary>Konstante Heatmap spaltenname.</summary>
    public const string ConstantColumnName = "_NotDataDriven";

    /// <summary>Name der kumulierten Ergebnisspalte.</summary>
    internal const string KumulColumnName = "__Kumul_Col_Name_";

    /// <summary>Die m heat map implementation.</summary>
    private HeatmapanalyseImplementation m_haImpl;

    /// <summary>Die m midpoint cache.</summary>
    private SymbolInfo[] m_midpointCache;
    /// <summary>Die m midpoint bounds cache.</summary>
    private RectangleF m_midpointBoundsCache = RectangleF.Empty;

    /// <summary>Die m mask for midpoint cache.</summary>
    private IMask m_maskForMidpointCache;
    /// <summary>Die m projection settings for midpoint cache.</summary>
    private SpatialReference m_projectionSettingsForMidpointCache;

    /// <summary>Die m muss init werte.</summary>
    private bool m_bMustInitValues = true;

    /// <summary>
    /// La scale radius.
    /// </summary>
    private float LastScaleRadius = 1f;
    /// <summary>
    /// Gets the constant column caption.
    /// </summary>
    /// <value>
    /// The constant column caption.
    /// </value>
    public static string ConstantColumnCaption { get; private set; }
      = "(" + RecordbasedAnalysis_Resources.HeatmapSpalteNichtDatenabhaengig + ")";

    /// <summary>
    /// Snapshot of the values from the last zoom-driven update in PrepareGetImages, so the
    /// Klassifizierung is regenerated only when the values actually differ.
    /// </summary>
    private double[] _LastPseudoAggregatedData;

    #region Constructor
    /// <summary>
    /// Initializes the <see cref="Heatmapanalyse"/> class.
    /// </summary>
    static Heatmapanalyse()
    {
      // Runs once, when the type is first used, so the type is registered with
      // LtPropertySpecTypeDescriptionProvider before any instance exists.
      LtPropertySpecTypeDescriptionProvider.Register(typeof(Heatmapanalyse));
    }

    /// <summary>Initialisiert eine neue Instanz der <see cref="Heatmapanalyse" /> Klasse.</summary>
    public Heatmapanalyse()
    {
      // Reserves exactly one slot in DataColumnNames, index FARBE (0), starting as null, so
      // ReadXml, WriteXml and GetMidpoints can index it directly.
      DataColumnNames.AddRange(new string[1]);
      // Goes through the setter so the event handlers and the service provider are attached from
      // the start.
      SetHeatmapanalyseImplementation(new HeatmapanalyseImplementation());
      Caption = TypeDescription;
    }

    /// <summary>Vorhandene Spaltennamen erlaubt null.</summary>
    /// <param name="n">Die N.</param>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    protected override bool InternalAllowNullDataColumnNames(int n)
    {
      // Returns false for every index n, so the color column name may not be null.
      return false;
    }

    /// <summary>Intern get unterstützt label ling.</summary>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    protected override bool InternalGetSupportsLabelling()
    {
      return false;
    }

    #endregion
    #region Klassifizierung

    /// <summary>
    /// Wenn Klassifizierung changed.
    /// </summary>
    protected void SomeKlassifizierung_Changed(Klassifizierung sender)
    {
      // A Klassifizierung change alters only how the heatmap looks, so the change is reported as a
      // display change and the layer is redrawn.
      RaiseChanged(AnalysisChangeType.KlassifizierungChanged, ChangeCategory.DisplayAspects);
      InvalidateLayer();
    }

    /// <summary>
    /// Liefert die image args for non paint.
    /// </summary>
    internal HeatmapImageArgs GetImageArgsForNonPaint()
    {
      HeatmapImageArgs args = new HeatmapImageArgs(Factories.Instance);
      // Args built here are for work outside painting (classification, tooltips, icons), so a
      // fixed 512 x 512 image size stands in for a real viewport.
      args.ImageSize = new BriveVik.Drawing.Size(512, 512);
      args.Midpoints = Midpoints;
      args.ProjectionSettings = Map?.ProjectionSettings;
      // Bounds come from the cached midpoints when they exist; when the midpoint list is empty,
      // MidpointBounds is RectangleF.Empty. Without midpoints, the map's default viewport is used,
      // and without a map the layer's default viewport bounds are used.
      if (Midpoints != null)
      {
        args.CoordinateBounds = new GeoBounds(MidpointBounds, args.ProjectionSettings);
      }
      else
      {
        if (Map != null)
          args.CoordinateBounds = new GeoBounds(Map.DefaultIntendedViewport.Bounds, Map.ProjectionSettings);
        else
          args.CoordinateBounds = HeatmapanalyseLayer.GetViewportGeoBounds(null);
      }
      // Without a map, one coordinate per meter is assumed.
      args.CoordinatesPerMeterForMissingProj = Map?.CoordinatesPerMeterForMissingProj ?? 1.0;
      args.FactorCoordinatesPerCm = 1000;
      // Uses 1000 coordinates per cm when there is no map, otherwise the map's own value.
      args.FactorCoordinatesPerCm = Map == null ? 1000 : Map.GetCoordsPerCm();
      args.SetAlwaysUseCoordinatesPerMeterIfTransMerc();
      return args;
    }

    #endregion
    #region HeatmapimplementationHandling

    /// <summary>
    /// Wenn data column names changed.
    /// </summary>
    protected override void OnDataColumnNamesChanged()
    {
      base.OnDataColumnNamesChanged();

      // Midpoints hold the cell values of the color column, so a rename resets the midpoint cache,
      // the icon and the implementation's kumul cache, and forces InitValues to run again.
      InvalidateMidpointCache();
      InvalidateLastIcon();
      HeatmapanalyseImplementation?.InvalidateKumulValueCache();
      m_bMustInitValues = true;
      RaiseChanged(AnalysisChangeType.DataChanged, ChangeCategory.DisplayAspects);
    }

    /// <summary>Wenn karte changed.</summary>
    /// <param name="oldMap">Die old karte.</param>
    /// <param name="newMap">Die new karte.</param>
    protected override void OnMapChanged(GeographicArea oldMap, GeographicArea newMap)
    {
      base.OnMapChanged(oldMap, newMap);
    }

    /// <summary>Wenn geocoder changed.</summary>
    protected override void OnGeocoderChanged()
    {
      base.OnGeocoderChanged();
      // For a MapObjectGeocoder, ShiftDistance is reset to 0 every time the geocoder changes.
      if (this.Geocoder is MapObjectGeocoder)
      {
        ((MapObjectGeocoder)this.Geocoder).ShiftDistance = 0;
      }
    }

    /// <summary>
    /// Holt die heatmap analysis implementation.
    /// </summary>
    [LtNestedObject]
    public HeatmapanalyseImplementation HeatmapanalyseImplementation
    {
      get { return m_haImpl; }
    }

    #endregion Klassifizierung
    #region HeatmapimplementationHandling

    /// <summary>
    /// Setzt die heatmap analysis implementation.
    /// </summary>
    /// <param name="haImpl">Die HA impl.</param>
    private void SetHeatmapanalyseImplementation(HeatmapanalyseImplementation haImpl)
    {
      // Detaches the previous implementation: handlers are removed and its checker and service
      // provider are cleared, so it no longer raises changes on this analysis.
      if (m_haImpl != null)
      {
        m_haImpl.KlassifizierungChanged -= SomeKlassifizierung_Changed;
        m_haImpl.PropertiesChanged -= Impl_PropertiesChanged;
        m_haImpl.PendingKlassifizierungAccessChecker = null;
        m_haImpl.SetServiceProvider(null);
      }
      m_haImpl = haImpl;
      // A null implementation is accepted; in that case nothing is attached and the callers' null
      // checks skip the work.
      if (m_haImpl != null)
      {
        m_haImpl.KlassifizierungChanged += SomeKlassifizierung_Changed;
        m_haImpl.PropertiesChanged += Impl_PropertiesChanged;
        m_haImpl.PendingKlassifizierungAccessChecker = new PendingKlassifizierungAccessChecker(this);
        m_haImpl.SetServiceProvider(this);
      }
    }

    /// <summary>Impls properties changed.</summary>
    /// <param name="sender">Der sender.</param>
    /// <param name="e">Das Ereignis.</param>
    private void Impl_PropertiesChanged(object sender, LTComponentPropertyChangedEventArgs e)
    {
      // Only flags re-initialization; the costly InitValues is deferred until data or an image is
      // next requested.
      m_bMustInitValues = true;
      RaiseChanged(AnalysisChangeType.DataChanged, ChangeCategory.DisplayAspects);
    }

    /// <summary>
    /// Dynamisch Aktualisiert klassifizierungen.
    /// </summary>
    protected override void UpdateDynamicKlassifizierungen()
    {
      // The order matters: the cache is cleared first, so InitValues and the pseudo-aggregated
      // data read fresh midpoints.
      InvalidateMidpointCache();
      InvalidateLastIcon();
      InitValues(null, false);
      UpdateDynamicHeatmapKlassifizierung();
    }

    /// <summary>
    /// Dynamisch Aktualisiert heatmap klassifizierung.
    /// </summary>
    protected void UpdateDynamicHeatmapKlassifizierung()
    {
      // Guard clauses skip regeneration while the analysis is deleted or being edited, when
      // dynamic classification is off, or when the implementation, its Klassifizierung or the data
      // source is missing.
      if (Deleted) return;
      if (EditingMode) return;
      if (!EnableDynamicKlassifizierung) return;
      if (HeatmapanalyseImplementation == null) return;

      Klassifizierung cls = HeatmapanalyseImplementation.Klassifizierung;
      if (cls == null) return;
      if (DataSource == null) return;

      // The Klassifizierung is regenerated with its last generation mode from the
      // pseudo-aggregated values, not from the raw column.
      IEnumerable data = GetPseudoAggregatedData();
      cls.GenWithLastGenMode(data);
    }

    /// <summary>
    /// Liefert die pseudo aggregated data
    /// </summary>
    public IEnumerable GetPseudoAggregatedData()
    {
      // Runs InitValues only when it is flagged, so repeated calls reuse the earlier
      // initialization.
      InitValues(null, false);
      IEnumerable<double> a = HeatmapanalyseImplementation.GetPseudoAggregatedData(Midpoints);
      if (a != null)
      {
        // The result is materialized so the caller holds a fixed snapshot; null is passed on when
        // the implementation yields none.
        return a.ToArray();
      }

      return null;
    }

    public TypedData GetPseudoAggregatedTypedData()
    {
      // Wraps the values as double-typed data; a null sequence is passed through unchanged.
      TypedData typedData = new TypedData(GetPseudoAggregatedData(), typeof(double));
      return typedData;
    }

    #endregion

    #region Xml-Serialisierung
    /// <summary>Holt den Editor.</summary>
    /// <returns></returns>
    protected override AnalysisEditor InternalGetEditor()
    {
      return new HeatmapanalyseEditor(this);
    }

    /// <summary>Liest den Xml Reader</summary>
    /// <param name="reader">Die Reader.</param>
    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper xmlHelp = new LTXmlReaderHelper(reader);
      // The Column attribute keeps the current name when it is absent.
      DataColumnNames[FARBE] = xmlHelp.GetAttribute("Column", DataColumnNames[FARBE]);
      xmlHelp.ReadElements(base.ReadXml);
      // The implementation is read with the current one as default and then rewired, so events
      // bind to the deserialized instance and not to the replaced one.
      HeatmapanalyseImplementation ha = (HeatmapanalyseImplementation) xmlHelp.Read("HeatmapanalyseImplementation", HeatmapanalyseImplementation);
      SetHeatmapanalyseImplementation(ha);
    }

    /// <summary>Schreibt den Xml Reader</summary>
    /// <param name="writer">Die Writer.</param>
    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper xmlHelp = new LTXmlWriterHelper(writer);
      // Written in the order ReadXml expects: the attribute first, then the base elements, then
      // the implementation.
      xmlHelp.WriteAttributeString("Column", DataColumnNames[FARBE]);
      xmlHelp.WriteBaseClass(base.WriteXml);
      xmlHelp.Write("HeatmapanalyseImplementation", m_haImpl, null);
    } 
    #endregion

    /// <summary>Zeichnet das Layer auf dem Image-Object im Hauptthread.</summary>
    /// <param name="papa">Die papa.</param>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>Gibt die Vorgangkennung.</summary>
    public override string TypeDescription
    {
      get { return RecordbasedAnalysis_Resources.Heatmap; }
    }

    /// <summary>Intern get xaml image inhalt.</summary>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    protected override string GetXamlImageContent() => Analysenicons_Resources.HeatmapXaml;

    /// <summary>Holt die layer type.</summary>
    protected override Type LayerType
    {
      get { return typeof(HeatmapanalyseLayer); }
    }

    /// <summary>Erstellt die result tabelle.</summary>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    protected override IDataSource CreateResultTable()
    {
      // Sorting is turned off both when the table is created and when it is initialized.
      IDataSource resultTable = base.CreateResultTable();
      var recordBasedAnalyseTable = resultTable as RecordbasedAnalysisTable;
      if (recordBasedAnalyseTable != null)
      {
        recordBasedAnalyseTable.SupportsSorting = false;
      }
      return resultTable;
    }

    /// <summary>Initialisiert die result tabelle.</summary>
    /// <param name="dataSource">Die data source.</param>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    protected override bool InitializeResultTable(IDataSource dataSource)
    {
      // Sorting is changed only when base initialization succeeded; the base result is returned
      // unchanged.
      bool b = base.InitializeResultTable(dataSource);
      var recordBasedAnalyseTable = dataSource as RecordbasedAnalysisTable;
      if (b && recordBasedAnalyseTable != null)
      {
        recordBasedAnalyseTable.SupportsSorting = false;
      }
      return b;
    }

    #region IKlassifizierteAnalyseImplementationProvider

    /// <summary>
    /// Holt die analysis implementation.
    /// </summary>
    /// <value>
    /// The analysis implementation.
    /// </value>
    public IKlassifizierteAnalyseImplementation AnalysisImplementation
    {
      get { return HeatmapanalyseImplementation; }
    }

    #endregion

    protected override void InitGeocodableTable()
    {
      base.InitGeocodableTable();
      const string columnName = "_NotDataDriven";
      // Adds, once, a constant column with value 1.0 so that a heatmap can weight every record
      // equally, without any data column. Its caption has the same form as ConstantColumnCaption,
      // which InternalAddResultColumns compares against.
      if (!GeoReferencableSelectedTable.Columns.Contains(columnName))
      {
        ConstantColumn column = new ConstantColumn(columnName, typeof(double), 1.0);
        column.Caption = string.Format("({0})", RecordbasedAnalysis_Resources.HeatmapSpalteNichtDatenabhaengig);
        column.TypeConverter = ResultTableColumnsHelper.GetZahlConverter(FARBE, true);
        GeoReferencableSelectedTable.Columns.Add(column);
      }
    }

    /// <summary>Ob uses async bil.</summary>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    private bool UsesAsyncImages()
    {
      // True only when the layer's image provider is a HeatmapanalyseRasterProvider with
      // AsyncImages set; false if either link is missing.
      HeatmapanalyseLayer heatmapAnalyseLayer = AnalyseLayer as HeatmapanalyseLayer;
      HeatmapanalyseRasterProvider rp = heatmapAnalyseLayer?.ImageProvider
        as HeatmapanalyseRasterProvider;
      return rp?.AsyncImages ?? false;
    }

    /// <summary>Prüft release temporary objects.</summary>
    public override void CheckReleaseTemporaryObjects()
    {
      base.CheckReleaseTemporaryObjects();

      // The implementation's temporary objects are kept while images are produced asynchronously
      // and released otherwise.
      if (HeatmapanalyseImplementation != null && !UsesAsyncImages())
      {
        HeatmapanalyseImplementation.CheckReleaseTemporaryObjects();
      }

      // The cached icon is always dropped here, and so is its size.
      if (m_lastIcon != null)
      {
        m_lastIcon = null;
        m_lastIconSize = Drawing.Size.Empty;
      }
    }

    #region Midpoints

    /// <summary>Ungültige midpoint-Zwischenablage.</summary>
    private void InvalidateMidpointCache()
    {
      // Also raises m_bMustInitValues, because the implementation's values are derived from these
      // midpoints.
      m_midpointCache = null;
      m_midpointBoundsCache = RectangleF.Empty;
      m_bMustInitValues = true;
    }

    /// <summary>Holt die midpoint bounds.</summary>
    private RectangleF MidpointBounds
    {
      get
      {
        // Reading Midpoints rebuilds the cache when it is stale, which also refreshes
        // m_midpointBoundsCache; the local is read only for that side effect.
        var r = Midpoints;
        return m_midpointBoundsCache;
      }
    }

    /// <summary>Holt die midpoints.</summary>
    /// <value>Die Midpoints.</value>
    private IEnumerable<SymbolInfo> Midpoints
    {
      get
      {
        IMask mask = null;
        // A mask applies only for VisibleMatched: the layer's mask when the layer is IMaskable,
        // otherwise the map's mask, otherwise none.
        if (DataInspectionOps == DataInspectionOps.VisibleMatched)
        {
          IMaskable mm = AnalyseLayer as IMaskable;
          if (mm != null)
          {
            mask = mm.Mask;
          }
          else if (Map != null)
          {
            mask = Map.Mask;
          }
        }

        return GetMidpoints(mask);
      }
    }

    /// <summary>Holt die midpoints.</summary>
    /// <param name="mask">Die _mask.</param>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    private IEnumerable<SymbolInfo> GetMidpoints(IMask mask)
    {
      // Der Cache muss nur zurückgesetzt werden, wenn sich die Daten geändert
      // haben!

      if (!Ready) return null;

      // object.Equals treats two nulls as equal, so a missing mask keeps the cache valid as long
      // as it stays missing.
      if (!object.Equals(mask, m_maskForMidpointCache))
      {
        m_midpointCache = null;
      }

      // The cache is also dropped when the map's projection differs from the snapshot taken at the
      // last build.
      if (Map != null && !object.Equals(m_projectionSettingsForMidpointCache, Map.ProjectionSettings))
      {
        m_midpointCache = null;
      }

      if (m_midpointCache != null) return m_midpointCache;

      m_midpointCache = null;

      // The list is sized for all objects, though filtered records are skipped.
      List<SymbolInfo> midpoints = new List<SymbolInfo>(ObjectCount);
      RectangleF mpbounds = RectangleF.EmptyGstv;

      // A logical filter takes precedence and matches by object ID; without one, the mask is
      // tested geometrically, and only when it has an inner mask and is not infinite.
      IFilter filter = GetLogicalFilter(mask);

      for (int i = 0; i < ObjectCount; i++)
      {
        bool bSkip = false;

        SymbolInfo sInfo = new SymbolInfo();
        IGeoCoordinate coordinate = ObjectPosition(i);
        sInfo.Midpoint = coordinate.ToPoint(Map.ProjectionSettings);

        if (filter != null)
        {
          object id = ObjectID(i);
          bSkip = !filter.Contains(id);
        }
        else
          if (mask != null
            && mask.Mask != null
            && !mask.IsInfinite
            && !mask.Contains(sInfo.Midpoint))
        {
          bSkip = true;
        }

        if (bSkip) continue;

        // A cell that LTConvert.TryToDouble cannot convert leaves ColorBaseValue null, but the
        // record is still kept as a midpoint.
        object o = GetCell(i, DataColumnNames[FARBE]);
        double d;
        if (LTConvert.TryToDouble(o, out d))
        {
          sInfo.ColorBaseValue = d;
        }
        else
        {
          sInfo.ColorBaseValue = null;
        }

        midpoints.Add(sInfo);
        mpbounds.Insert(sInfo.Midpoint);
      }

      // The bounds are Empty when no record survives, otherwise the union of all kept midpoints.
      m_midpointBoundsCache = midpoints.Count == 0 ? RectangleF.Empty : mpbounds;

      m_midpointCache = midpoints.ToArray();
      m_maskForMidpointCache = mask;
      // The projection is stored as a clone so that later in-place changes to the map's settings
      // still differ from the snapshot.
      m_projectionSettingsForMidpointCache = (Map?.ProjectionSettings)?.CloneTyped();
      return m_midpointCache;
    }

    #endregion

    #region Bilddarstellung

    /// <summary>Inits die werte.</summary>
    /// <param name="e">Das Ereignis.</param>
    /// <param name="bForce">Bekommt ob forcierter.</param>
    private void InitValues(HeatmapImageArgs e, bool bForce)
    {
      // Returns early unless re-initialization is flagged or forced; the flag is cleared only when
      // an implementation actually ran, and a null e falls back to non-paint args.
      if (!m_bMustInitValues && !bForce) return;
      if (HeatmapanalyseImplementation != null)
      {
        if (e == null)
        {
          e = GetImageArgsForNonPaint();
        }
        HeatmapanalyseImplementation.InitValues(e);
        m_bMustInitValues = false;
      }
    }
    /// <summary>
    /// Prüft, ob letzter Klassifizierungswert korrekt ist
    /// </summary>
    private bool EqualsLastPseudoAggregatedData(IEnumerable<double> newData)
    {
      // Two nulls are equal, null and non-null are not, otherwise elements are compared in order;
      // for example [1, 2] equals [1, 2] but not [2, 1].
      if (_LastPseudoAggregatedData == null && newData != null) return false;
      if (newData == null) return _LastPseudoAggregatedData == null;
      return newData.SequenceEqual(_LastPseudoAggregatedData);
    }

    /// <summary>
    /// Vorbereitet get images.
    /// </summary>
    /// <param name="e">Das Ereignis.</param>
    void IHeatmapanalyse.PrepareGetImages(HeatmapImageArgs e)
    {
      if (HeatmapanalyseImplementation == null) return;

      // Remembered so that tooltip values in ExpandCustomTag use the same radius as the painted
      // image.
      LastScaleRadius = e.ScaleRadius;

      // The values are recomputed on each paint only when zoom updates are requested, a scaled
      // radius is in use and the size unit is LayerMetric.
      if (HeatmapanalyseImplementation.UpdateKlassifizierungAfterZoom
        && e.UsesScaledRadius
        && HeatmapanalyseImplementation.KlassifizierungGroesseUnit == KlassifizierungMeasuremtUnits.LayerMetric)
      {
        e.Midpoints = Midpoints;
        // Forced with the paint args, because the scale radius in them differs from the non-paint
        // defaults.
        InitValues(e, true);
        IEnumerable<double> newData = HeatmapanalyseImplementation.GetPseudoAggregatedData(Midpoints);

        if (!EqualsLastPseudoAggregatedData(newData))
        {
          HeatmapanalyseImplementation.Klassifizierung.GenWithLastGenMode(newData);
        }

        // Stored as an array so the next comparison does not re-enumerate a lazy sequence.
        _LastPseudoAggregatedData = newData?.ToArray();
      }
    }

    /// <summary>
    /// Liefert die image.
    /// </summary>
    /// <param name="e">Das Ereignis.</param>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    IImage IHeatmapanalyse.GetImage(HeatmapImageArgs e)
    {
      if (HeatmapanalyseImplementation == null) return null;
      LastScaleRadius = e.ScaleRadius;

      // The midpoints are copied to an array under m_sync, so the implementation works on a fixed
      // snapshot.
      lock (m_sync)
      {
        e.Midpoints = Midpoints?.ToArray();
      }
      IImage result = HeatmapanalyseImplementation.GetImage(e);
      return result;
    }
    private object m_sync = new object();
    #endregion Bilddarstellung

    #region Icon
    private IImage m_lastIcon;
    private Drawing.Size m_lastIconSize;

    /// <summary>
    /// Holt das icon.
    /// </summary>
    /// <param name="args">Die Argumentliste.</param>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    public IImage GetIcon(IconProviderArgs args)
    {
      // The cached icon is reused only when the requested size matches the size it was built for.
      if (m_lastIcon != null && m_lastIconSize == args.Size)
        return m_lastIcon;

      if (HeatmapanalyseImplementation == null) return null;
      // The ignore state is ended in finally, so a failing GetIcon does not leave it switched on.
      BeginIgnoreKlassifizierungUpToDate();
      try
      {
        m_lastIcon = HeatmapanalyseImplementation.GetIcon(args);
      }
      finally
      {
        EndIgnoreKlassifizierungUpToDate();
      }

      m_lastIconSize = args.Size;
      return m_lastIcon;
    }


    /// <summary>Setzt den letzten icon auf ungültig.</summary>
    private void InvalidateLastIcon()
    {
      m_lastIcon = null;
    }
    #endregion

    #region Execution und Result
    /// <summary>Expandiert den custom tag.</summary>
    /// <param name="key">Der schlüssel.</param>
    /// <param name="tag">Die tag.</param>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    protected override TagValuePair ExpandCustomTag(object key, Tag tag)
    {
      HeatmapanalyseLayer heatmapAnalyseLayer = AnalyseLayer as HeatmapanalyseLayer;

      // The cumulative tag is recognized by either its English or its German macro name.
      bool bKumul = tag.ColumnName == MacroKumulierterWertEn
         || tag.ColumnName == MacroKumulierterWertDe;

      if (bKumul && heatmapAnalyseLayer != null)
      {
        if (!heatmapAnalyseLayer.CurrentTooltipPoint.IsEmpty)
        {
          // Non-paint args with the last painted scale radius make the tooltip value match what
          // the image shows at that point.
          HeatmapImageArgs args = GetImageArgsForNonPaint();
          args.ScaleRadius = LastScaleRadius;
          GeoCoordinate gc = new GeoCoordinate(heatmapAnalyseLayer.CurrentTooltipPoint,
            heatmapAnalyseLayer.ProjectionSettings);
          double value = HeatmapanalyseImplementation.CalcValueAt(args, gc);
          HeatmapanalyseLayer hmap = AnalyseLayer as HeatmapanalyseLayer;
          if (hmap != null)
          {
            // The tooltip stays visible when the value is nonzero or when RandMode is anything
            // other than AccurateNoPreservation.
            hmap.HackShowLastTooltip = value != 0.0 || HeatmapanalyseImplementation.RandMode != RandError.AccurateNoPreservation;
          }

          // Without the color column in the table, the raw value is returned without a format.
          Column column = GeoReferencableSelectedTable.Columns[DataColumnNames[FARBE]];
          if (column == null)
            return new TagValuePair(tag, value);

          FliesskommazahllFormatSetting kommazahlFis = column.TypeConverter as FliesskommazahllFormatSetting;
          if (kommazahlFis != null)
          {
            // The format is cloned before its decimals are raised, so the column keeps its own
            // format; for example 2 decimals in the column become 3 in the tooltip.
            kommazahlFis = kommazahlFis.CloneTyped();
            kommazahlFis.Dezimalstellen += 1;
          }
          return new TagValuePair(tag, value, kommazahlFis);
        }
      }
      else
        if (tag.ColumnName == "Distance" && heatmapAnalyseLayer != null)
      {
        // The Distance tag measures from the record's position to the tooltip point in map
        // projection, formatted automatically in metric units. Unknown keys fall through to the
        // base class.
        if (!heatmapAnalyseLayer.CurrentTooltipPoint.IsEmpty)
        {
          int index = ObjectIndex(key);
          if (index >= 0)
          {
            IGeoCoordinate gc = ObjectPosition(index);
            double dist = DistanceCalculation.CalcDistance(gc.ToPoint(Map.ProjectionSettings), heatmapAnalyseLayer.CurrentTooltipPoint, Map.ProjectionSettings);
            return new TagValuePair(tag, dist, SizeFloatConverterAutoMetric.Instance);
          }
        }
      }
      return base.ExpandCustomTag(key, tag);
    }

    /// <summary>Findet die farbspalten.</summary>
    /// <param name="resultTable">Die result tabelle.</param>
    /// <returns>Der Rückgabewert der Funktion.</returns>
    private static IEnumerable<BaseKlassifizierungColumn> FindFarbspalten(DataSourceBase resultTable)
    {
      // Selects the Klassifizierung columns that edit feature FARBE, i.e. the color
      // classification.
      return
        resultTable.Columns.Where(_c => _c is BaseKlassifizierungColumn).Cast<BaseKlassifizierungColumn>()
          .Where(_kc => _kc.EditedFeatureIndex == Heatmapanalyse.FARBE);
    }

    /// <summary>Intern add result columns.</summary>
    /// <param name="rtch">Die rtch.</param>
    /// <param name="resultTable">Die result tabelle.</param>
    protected override void InternalAddResultColumns(RecordbasedResultTableColumnsHelper rtch, DataSourceBase resultTable)
    {
      base.InternalAddResultColumns(rtch, resultTable);

      HeatmapKumulColumn kumulColumn = null;
      // The kumul column is inserted before the last column only once; later calls reuse the
      // existing one.
      if (!resultTable.Columns.Contains(KumulColumnName))
      {
        kumulColumn = new HeatmapKumulColumn();
        kumulColumn.Name = KumulColumnName;
        resultTable.Columns.InsertAt(resultTable.Columns.Count - 1, kumulColumn);
      }
      else
      {
        kumulColumn = resultTable.Columns[KumulColumnName] as HeatmapKumulColumn;
      }
      kumulColumn.Analyse = this;
      kumulColumn.Caption = RecordbasedAnalysis_Resources.Kumuliert;
      rtch.UsedColumns.Add(kumulColumn);

      // Each color Klassifizierung column is rebound to the kumul column, which copies the
      // original's format and editor and whose caption is the original caption followed by the
      // Kumuliert resource in parentheses. The original column is then hidden.
      foreach (var farbspalte in FindFarbspalten(resultTable))
      {
        String origSpalteName = null;
        if (farbspalte != null)
        {
          origSpalteName = farbspalte.DataColumnName;
          farbspalte.DataColumnName = kumulColumn.Name;
        }

        Column origSpalte = origSpalteName == null ? null : resultTable.Columns[origSpalteName];
        if (origSpalte != null)
        {
          // The constant column is recognized by its caption matching ConstantColumnCaption, and
          // gets the resource caption instead.
          if (origSpalte.Caption == ConstantColumnCaption)
          {
            kumulColumn.Caption = RecordbasedAnalysis_Resources.HeatmapSpalteNichtDatenabhaengig + " (" +
                                RecordbasedAnalysis_Resources.Kumuliert + ")";
          }
          else
          {
            kumulColumn.Caption = origSpalte.Caption + " (" +
                                RecordbasedAnalysis_Resources.Kumuliert + ")";
          }
          kumulColumn.TypeConverter = origSpalte.TypeConverter;
          kumulColumn.TypeEditor = origSpalte.TypeEditor;
          origSpalte.Hidden = true;
        }
      }
    }

    #endregion Execution und Result

    #region Reset
    /// <summary>
    /// Zurückgesetzt the.
    /// </summary>
    /// <returns><c>true</c>, if zurücksetzen, <c>false</c> otherwise.</returns>
    public bool Reset()
    {
      // Returns false without an implementation. Otherwise it regenerates the Klassifizierung
      // classlessly with KlassenlosModes.None from the pseudo-aggregated data, when there is any,
      // and returns the implementation's own Reset result.
      if (HeatmapanalyseImplementation == null) return false;
      IEnumerable data = GetPseudoAggregatedData();
      if (data != null)
      {
        HeatmapanalyseImplementation.Klassifizierung.GenKlassenlos(data, KlassenlosModes.None);
      }
      return HeatmapanalyseImplementation.Reset();
    }

    /// <summary>
    /// Kann the zurücksetzen.
    /// </summary>
    /// <returns><c>true</c>, if zurücksetzen, <c>false</c> otherwise.</returns>
    public bool CanReset()
    {
      // False when there is no implementation.
      return HeatmapanalyseImplementation?.CanReset() ?? false;
    }

    #endregion

    /// <summary>
    /// Macro names matched in ExpandCustomTag; both are public static fields that can be
    /// reassigned.
    /// </summary>
    public static string MacroKumulierterWertEn = "Cumulative Value";

    public static string MacroKumulierterWertDe = "Kumulierter Datenwert";
  }
}
