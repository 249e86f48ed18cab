/*
 * Inserts special raster layers that take their content from the factory's connection string,
 * always placing them inside a geographic area. When the target container is not a geographic
 * area, one is built from the same connection string and used instead. OnInitRasterLayer reads
 * WMTS settings to set the layer's caption, comment and default viewport. CreateAndInsert collects
 * every layer it creates, then blocks while a style generator is fetched for each and assigns them
 * afterwards. ConnectionString must be set before any insert.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using System;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using System.Collections.Generic;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using BriveVik.Common.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;
using System.Threading;
using System.Threading.Tasks;
using BriveVik.Common.Graphics;
using BriveVik.Common.Strings;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.OgcApi.PhysicalMap;
using IServiceProvider = System.IServiceProvider;
using raster = BriveVik.WindowlessComponents.Special.Predefined.Raster;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents;

class EMSpecialRasterLayerFactory<ElementType, ControlUIType> : 
  RasterLayerFactory<ElementType, ControlUIType>,
  IPhysicalMapConnectionString
  where ControlUIType : IControlUI, new()
  where ElementType : EMSpecialRasterLayer, new()
{
  /// <summary>
  /// Insert returns false when this is null or empty; OnInitRasterLayer overwrites it with the
  /// value the layer holds after assignment.
  /// </summary>
  public string ConnectionString { get; set; }

  public override bool CanInsertInto(WindowlessContainer ce)
  {
    // Papers accept these layers directly, because Insert wraps the layer in a new geographic
    // area.
    if (ce is Paper)
      return true;

    return base.CanInsertInto(ce);
  }

  public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, PointF Origin)
  {
    RectangleF geographicArea = RectangleF.Empty;
    GeographicArea ga = ce as GeographicArea;
    var newGAcreated = false;

    // If the target is not a geographic area, a new one is created inside it and becomes the
    // insertion target, so the layer never sits directly in the original container.
    if (ga == null)
    {
      ga = CreateEmptyGeographicArea(ce);

      ce = ga;
      newGAcreated = true;
    }

    // CreateEmptyGeographicArea returns null when the first physical map has no projection
    // settings.
    if (ga == null)
      return false;

    var srt = wc as EMSpecialRasterLayer;
    if (srt != null)
    {
      UserDefinedMercatorRasterLayerControlUI.CheckAllowedFeatures();

      if (string.IsNullOrEmpty(this.ConnectionString))
        return false;

      // Only the first extracted entry is used, and its first item is passed on as the connection
      // string for initialization.
      var gi = BrowseResultConnectionStringHelper.ExtractConnectionStrings(this.ConnectionString);
      if (gi.Count == 0)
        return false;

      var fromDirectory = gi.First();

      var sr = ga.ProjectionSettings;

      // These defaults are set before initialization, and OnInitRasterLayer then replaces Caption
      // with the WMTS caption.
      srt.Caption = raster.UserDefinedMercatorRasterLayer.DefaultCaption;
      srt.DrawReferencedImageMode = raster.RasterLayer.DrawReferencedImageModes.Fit;
      srt.FillGeographicArea = true;

      var res1 = OnInitRasterLayer(srt, sr, (string)fromDirectory.Item1, ce);

      if (res1.Item1 == false)
        return false;

      var geoBounds = res1.Item2;

      srt.ConnectionString = this.ConnectionString;

      // The bounds are converted into the area's projection to give the layer's default viewport,
      // stored together with the projection settings it is expressed in.
      if (geoBounds != null && sr != null)
      {
        geographicArea = geoBounds.ToRectangle(sr);

        srt.DefaultViewport = new ParallelogramF(geographicArea);
        srt.DefaultViewportProjectionSettings = sr.CloneTyped();

        // Only a newly created area is zoomed to the layer, so the view of an existing area is
        // left as it was.
        if (newGAcreated && !geographicArea.IsEmpty)
          ga.ZoomRect(geographicArea);
      }
    }

    // The caption is computed against the final container, which may be the new geographic area
    // rather than the container passed in.
    wc.Caption = LTComponentHelper.GetNextCaption(ce, wc.Caption, true);

    var res = base.Insert(wc, ce, Origin);
    return res;
  }

  /// <summary>
  /// Returns a success flag and the WMTS bounds. If the WMTS settings are null, a trace assertion
  /// fires and the call fails. When the connection string has a Path argument, the comment joins it
  /// to the caption; for example, Path=Maps with caption Roads gives "Maps &gt; Roads".
  /// </summary>
  protected virtual (bool, IGeoBounds) OnInitRasterLayer(EMSpecialRasterLayer layer, SpatialReference sr, string connectionString, IServiceProvider serviceProvider)
  {
    // This checks the factory's own string, not the connectionString parameter.
    if (this.ConnectionString == null)
      return (false, null);

    IGeoBounds geoBounds = null;

    layer.ConnectionString = connectionString;
    var wmtsSettings = layer.GetWmtsSettings();
    if (wmtsSettings == null)
    {
      TraceHelper.Assert(false);
      return (false, null);
    }

    this.ConnectionString = layer.ConnectionString;
    EMSpecialRasterLayer.InitLayerWithWmtsSettings(wmtsSettings,
      layer,
      serviceProvider);

    layer.Caption = wmtsSettings.Caption;

    var ad = ConnectionStringParser.Parse(connectionString);
    if (ArgumentParser.TryGetFirstValue(ad, "Path", out var dirName))
    {
      layer.Comment = $"{dirName} > {layer.Caption}";
    }

    geoBounds = wmtsSettings.Bounds;

    return (true, geoBounds);
  }

  protected override IImage InternalGetIcon(IconProviderArgs args)
  {
    return raster.UserDefinedMercatorRasterLayer.GetStaticIcon(args);
  }

  /// <summary>
  /// Inserts a single entry with no component for the first physical map. The new area is then
  /// found by comparing the container's geographic areas before and after the insert.
  /// </summary>
  public GeographicArea CreateEmptyGeographicArea(WindowlessContainer ce)
  {
    var egl = new EMGeographicLayerFactory();
    egl.Document = Document;
    egl.ConnectionString = this.ConnectionString;

    var physicalMaps = egl.CreatePhysicalMaps(Document);
    var physicalMap = physicalMaps.Maps.First();

    if (physicalMap.ProjectionSettings == null)
    {
      return null;
    }

    GeographicArea newGeographicArea = null;

    List<GeographicLayerFactory._WcEntry> entries = [];
    entries.Add(new GeographicLayerFactory._WcEntry()
    {
      WindowlessComponent = null,
      PhysicalMap = physicalMap
    });

    List<GeographicArea> existingGaBeforeInsert = ce.FindByType<GeographicArea>(false);
    var inserted = egl.Insert(entries, ce);

    var newGeographicAreas = ce.FindByType<GeographicArea>(false).Except(existingGaBeforeInsert);
    newGeographicArea = newGeographicAreas.FirstOrDefault();
    newGeographicArea.ResetView();

    return newGeographicArea;
  }

  public override bool CreateAndInsert(WindowlessContainer ce)
  {
    return CreateAndInsert(ce, new Point(0, 0));
  }

  /// <summary>
  /// Its token is passed to every style fetch this factory starts.
  /// </summary>
  CancellationTokenSource _cts = new();

  /// <summary>
  /// Fetches style generators one layer at a time, pairing each generator with its layer. Returns
  /// an empty list when ConnectionString is null.
  /// </summary>
  async Task<List<Tuple<EMSpecialRasterLayer, IMapBoxStyleGenerator>>> ApplyStyleUrlAsync(List<EMUserDefinedMercatorRasterLayer> createdLayers)
  {
    var elements = new List<Tuple<EMSpecialRasterLayer, IMapBoxStyleGenerator>>();

    if (this.ConnectionString == null)
      return elements;

    var sr = createdLayers.Select(_sr => _sr.Parent).OfType<GeographicArea>().Select(_ga => _ga.ProjectionSettings).FirstOrDefault();

    foreach (var l2 in createdLayers)
    {
      if (l2 is EMSpecialRasterLayer rl)
      {
        // ConfigureAwait(false) keeps continuations off the captured context, because
        // CreateAndInsert blocks on this task and could otherwise deadlock a UI context.
        var mbgl = await rl.CreateStyleGeneratorFromUrlAsync(_cts.Token, false).ConfigureAwait(continueOnCapturedContext: false);

        elements.Add(new(rl, mbgl));
      }
    }

    return elements;
  }

  public override bool CreateAndInsert(WindowlessContainer ce, PointF Origin)
  {
    var layers = new List<EMUserDefinedMercatorRasterLayer>();

    // The helper calls base.CreateAndInsert for the container and reports each created layer
    // through the callback, which gathers the layers for styling.
    var res = UserDefinedMercatorRasterLayerFactory.CreateGeoTypeSplittedMultiLayer(ce, (_ce) => { return base.CreateAndInsert(_ce, Origin); }, (_l) =>
    {
      layers.Add(_l);
    });


    var elements = ApplyStyleUrlAsync(layers).GetAwaiter().GetResult();

    // Generators are assigned only after all fetches finish, on the calling thread.
    foreach (var l in elements)
      l.Item1.StyleGenerator = l.Item2;

    return res;
  }
}
