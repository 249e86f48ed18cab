/*
 * Builds and prepares map layers for an aggregation structure. It hands out one cached physical
 * map, and after layers are created it reorders, hides, binds and styles every layer whose logical
 * layer is an aggregation layer. Finish walks the created objects and recurses into compound
 * layers before binding them. AfterInsert may add one Sperrungsanzeige component and keeps it in a
 * field, so a later MoveLayer call can move it next to the layer it places. Border widths, point
 * sizes and symbols depend on the nesting level that GetStufe computes by following the BaseLayer
 * chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Maps.Layout.Styles.Special;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Maps.Aggregation;
using BriveVik.Easymap.App.Factories;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations.Layout;
using BriveVik.Common;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.SpecialBrushes;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Easymap.Aggregation.UI.WindowlessComponents;
using ISI = System.Collections.Generic.IEnumerable<BriveVik.Easymap.App.DataBinding.IDataBinding>;
using BriveVik.Easymap.Aggregation.Components.PointStructures;
using BriveVik.Easymap.Aggregation.Components.PropertyPages;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations;
using BriveVik.Maps.Aggregation.Layer.SpecialStyles;
using Factories_Resources = BriveVik.Easymap.Aggregation.Factories.Factories_Resources;

namespace BriveVik.Easymap.Aggregation.Factories
{
  using GPLEntry = BriveVik.WindowlessComponents.Special.Special.Factories.GeographicLayerFactory._PhysicalMaps;
  using TraceHelper = BriveVik.Common.Logging.TraceHelper;

  /// <summary>
  /// Besides the factory behaviour, it explicitly implements IFactoryBindingInformation so callers
  /// can query or recreate the layer-to-structure bindings of a layer.
  /// </summary>
  public class AggregationLayerFactory : EMGeographicLayerFactory, IFactoryBindingInformation
  {
    /// <summary>
    /// Created lazily by the first CreatePhysicalMaps call and reused afterwards, so every returned
    /// entry holds this same instance. Structure and ConnectionString are read only at that first
    /// creation.
    /// </summary>
    AggregationStructurePhysicalMap m_createdMap;
    /// <summary>
    /// Stays null until AfterInsert inserts a Sperrungsanzeige. Once set, MoveLayer places it after
    /// the same reference child it uses for the moved layer.
    /// </summary>
    WindowlessComponent m_newCreatedSperrungAnzeige;

    public AggregationStructure Structure { get; set; }

    /// <summary>
    /// This constructor leaves ConnectionString unset, while the parameterless one sets it but
    /// leaves Structure null until the property is assigned.
    /// </summary>
    public AggregationLayerFactory(AggregationStructure structure)
    {
      this.Structure = structure;
    }

    public AggregationLayerFactory()
    {
      this.ConnectionString = "AggregationLayerFactory";
    }

    public bool TryEstablishKopplung { get; set; }

    /// <summary>
    /// Each call returns a new entry but the same map object, whose name becomes the default
    /// provider name.
    /// </summary>
    public override GPLEntry CreatePhysicalMaps(IServiceProvider factory)
    {
      if (m_createdMap == null)
      {
        m_createdMap = new AggregationStructurePhysicalMap(Structure);
        m_createdMap.ConnectionString = this.ConnectionString;
      }

      var entry = new GPLEntry();
      entry.DefaultProviderName = m_createdMap.Name;
      entry.Maps.Add(m_createdMap);
      return entry;
    }

    /// <summary>
    /// Compound layers are always reported visible, whatever the map or singleLayer flag; only
    /// other components go through the base decision.
    /// </summary>
    protected override bool SetVisible(WindowlessComponent wc, IPhysicalMap map, bool singleLayer)
    {
      var cl = wc as CompoundLayer;
      if (cl != null)
        return true;

      return base.SetVisible(wc, map, singleLayer);
    }

    /// <summary>
    /// Subclasses can return false to stop Finish from creating compound-to-layer and
    /// layer-to-structure bindings.
    /// </summary>
    protected virtual bool InsertBindings
    {
      get { return true; }
    }

    public override void Finish(object[] createdObjects)
    {
      foreach (var obj in createdObjects)
      {
        var cl = obj as CompoundLayer;
        if (cl != null)
        {
          // Children are finished first, so the child geographic layers are already moved, hidden
          // and styled before the compound layer is bound and announces its changed hierarchy.
          this.Finish(cl.Childs.ToArray());

          // The first child is taken as the geographic layer the compound layer is bound to.
          var gl = cl.Childs[0] as GeographicLayer;
          if (gl != null && this.InsertBindings)
          {
            var binding = new CompoundLayerToLayerBinding(this.Document, cl, gl);
            DocumentHelper.CreateBinding(this.Document, binding, binding.BindFrom, binding.BindTo, false, true);
          }

          cl.RaiseChangedExternal(BriveVik.Common.ComponentModel.ChangeCategory.OptionsHierarchyChanged);
        }

        var newCreatedGl = obj as GeographicLayer;
        if (newCreatedGl != null && newCreatedGl.LogicalLayer is AggregationBaseLayer)
        {
          // Hinter das letzte Datenlayer verschieben
          MoveLayer(newCreatedGl);

          // make invisible if before baselayer
          MakeInvisibleIfBeforeBaseLayer(newCreatedGl);

          MakeInvisibleByType(newCreatedGl);

          if (this.InsertBindings)
          {
            var binding = new LayerToStructureBinding(this.Document, newCreatedGl);
            DocumentHelper.CreateBinding(this.Document, binding, binding.BindFrom, binding.BindTo, false, true);
          }

          // Styling runs last, after the layer has reached its final place and binding.
          InitStructureLayer(newCreatedGl, (AggregationBaseLayer)newCreatedGl.LogicalLayer);
        }
      }

      // The base class receives the original array, including compound layers and their already
      // finished children.
      base.Finish(createdObjects);
    }

    private void MakeInvisibleByType(GeographicLayer gl)
    {
      // Area layers for points start hidden, whatever their position.
      if (gl.LogicalLayer is AggregationAreaLayerForPoints)
        gl.Visible = false;
    }

    private void MakeInvisibleIfBeforeBaseLayer(GeographicLayer gl)
    {
      // A layer at index 0 has no predecessor to compare with, so nothing is hidden.
      int index = gl.Parent.Childs.IndexOf(gl);
      if (index == 0)
        return;

      bool isArea = gl.LogicalLayer is ILogicalAreaLayer;
      if (!isArea)
        return;

      var structure = (gl.LogicalLayer as AggregationBaseLayer)?.Structure;
      if (structure == null)
        return;

      // Only the direct predecessor counts. If it is an aggregation area layer equal to this
      // structure's base layer, the new area layer is hidden so it does not appear twice over the
      // same areas.
      var area = gl.Parent.Childs[index - 1] as GeographicLayer;
      if (area != null && area.LogicalLayer is ILogicalAreaLayer && area.LogicalLayer is AggregationBaseLayer)
      {
        if (BaseLayerComparer.Instance.Equals(structure.BaseLayer, (IGeographicStructure)area.LogicalLayer))
          gl.Visible = false;
      }
    }

    /// <summary>
    /// Virtual so subclasses can change how MoveLayer matches structures.
    /// MakeInvisibleIfBeforeBaseLayer uses the comparer directly and ignores an override.
    /// </summary>
    protected virtual bool IsBasedOnSameStructure(IGeographicStructure gs1, IGeographicStructure gs2)
    {
      return BaseLayerComparer.Instance.Equals(gs1, gs2);
    }

    private static bool IsBackgroundLayer(WindowlessComponent wc)
    {
      // Null or deleted components never count as background, so MoveLayer skips them for area
      // layers.
      if (wc.IsNullOrDeleted())
        return false;

      var gl = wc as GeographicLayer;
      if (gl?.LogicalLayer is ILogicalAreaLayer)
        return true;

      if (wc is RasterLayer)
        return true;

      return false;
    }

    private static ILogicalLayer TryGetLogicalLayer(WindowlessComponent child)
    {
      GeographicLayer gl = child as GeographicLayer;
      // For a compound layer, the first entry of Items stands in for the whole compound.
      if (gl == null && child is CompoundLayer)
        gl = ((CompoundLayer)child).Items.FirstOrDefault() as GeographicLayer;

      if (gl == null)
        return null;

      return gl.LogicalLayer;
    }

    private void MoveLayer(GeographicLayer gl)
    {
      bool valid;
      // Only area layers and multipoint layers are repositioned. Any other aggregation layer keeps
      // the position it was inserted at.
      valid = gl.LogicalLayer is ILogicalAreaLayer;
      valid |= gl.LogicalLayer is AggregationMultipointLayer;
      if (!valid)
        return;

      AggregationBaseLayer abl = gl.LogicalLayer as AggregationBaseLayer;
      AggregationStructure structure = abl?.Structure;

      bool isArea = gl.LogicalLayer is ILogicalAreaLayer;

      var childs = gl.Parent.Childs;

      // Returns at the first match, so the layer's place depends on the earliest matching child.
      // If nothing matches, the layer stays where it is.
      for (int i = 0; i < childs.Count; i++)
      {
        var child = childs[i];
        // Area layers only look at background children, meaning area or raster layers.
        if (isArea && !IsBackgroundLayer(child))
          continue;

        if (gl.LogicalLayer is AggregationMultipointLayer)
        {
          if (structure != null)
          {
            var bs = structure.BaseLayer;
            // A multipoint layer whose base is not itself an aggregation structure goes right
            // after the first non-background child, before any structure matching is tried.
            if (!(bs is AggregationStructure) && !IsBackgroundLayer(child))
            {
              childs.MoveChildRelativeTo(gl, child, WindowlessComponentCollection.RelativePosition.After);
              if (m_newCreatedSperrungAnzeige != null)
                childs.MoveChildRelativeTo(m_newCreatedSperrungAnzeige, child, WindowlessComponentCollection.RelativePosition.After);
              return;
            }
          }
        }

        ILogicalLayer child2LogicalLayer = TryGetLogicalLayer(child);

        // Otherwise the target is the first child built on the same base structure and with the
        // same geometric dimension. For example, if the parent holds [raster, base area layer], a
        // new area layer on that base skips the raster and lands before the base area layer, when
        // their dimensions match.
        if (structure != null && child2LogicalLayer != null &&
            IsBasedOnSameStructure(structure.BaseLayer, child2LogicalLayer))
        {
          if (gl.LogicalLayer.GetGeometricDimension() == child2LogicalLayer.GetGeometricDimension())
          {
            // A layer whose base is another aggregation structure is stacked after the matching
            // layer. A layer on a plain base is placed before it.
            bool hasStructureAsBase = structure.BaseLayer is AggregationStructure;
            if (hasStructureAsBase)
              childs.MoveChildRelativeTo(gl, child, WindowlessComponentCollection.RelativePosition.After);
            else
              childs.MoveChildRelativeTo(gl, child, WindowlessComponentCollection.RelativePosition.Before);

            if (m_newCreatedSperrungAnzeige != null)
              childs.MoveChildRelativeTo(m_newCreatedSperrungAnzeige, child, WindowlessComponentCollection.RelativePosition.After);

            return;
          }
        }
      }
    }

    protected override void AfterInsert(List<_WcEntry> liste, GeographicArea gArea, InsertInfo info)
    {
      // Returns null when no unlocked aggregation layer exists or a live Sperrungsanzeige is
      // already present, so this step adds nothing.
      var wcSperrung = CreateSperrungLayer(gArea);
      if (wcSperrung != null)
      {
        _WcEntry entry = new _WcEntry()
        {
          WindowlessComponent = wcSperrung,
          PhysicalMap = liste.Where(e => e.PhysicalMap != null).FirstOrDefault()?.PhysicalMap
        };

        // Insertion goes through the same before/after hooks as regular layers, and
        // BeforeInsertLayer can veto it.
        if (this.BeforeInsertLayer(entry.WindowlessComponent, gArea, entry.PhysicalMap, info))
        {
          liste.Add(entry);
          gArea.AddChild(entry.WindowlessComponent, gArea.Viewport);
          this.AfterInsertLayer(entry.WindowlessComponent, gArea, entry.PhysicalMap, info);

          // Inserting puts the component at the end of the children. It is then moved to the
          // z-order position that ZOrderHelper computes for it.
          int pos = ZOrderHelper.GetInsertPosition(wcSperrung, gArea.Childs);
          gArea.Childs.MoveChildTo(wcSperrung, pos);

          m_newCreatedSperrungAnzeige = wcSperrung;
        }
      }

      // The base step runs whether or not a Sperrungsanzeige was added.
      base.AfterInsert(liste, gArea, info);
    }

    protected bool ShouldSperrungLayer(GeographicArea gArea)
    {
      // True as soon as one geographic layer's aggregation structure is not read-only.
      foreach (GeographicLayer gl in gArea.FindByType<GeographicLayer>(false))
      {
        var abl = gl.LogicalLayer as AggregationBaseLayer;
        if (abl != null && abl.Structure != null && !abl.Structure.ReadOnly)
          return true;
      }

      return false;
    }

    protected WindowlessComponent CreateSperrungLayer(GeographicArea gArea)
    {
      if (!this.ShouldSperrungLayer(gArea))
        return null;

      // don't insert second one
      foreach (var wc in gArea.Childs)
      {
        // Deleted components are ignored, so a deleted Sperrungsanzeige does not stop a new one
        // from being created.
        if (wc.Deleted || !(wc is Sperrungsanzeige))
          continue;
        return null;
      }

      var sperrung = new Sperrungsanzeige();
      return sperrung;
    }

    private static IBitmap GenerateLocationSymbol(int nEcken)
    {
      // Draws a regular polygon with nEcken corners on a 400×400 bitmap. It is centred at (200,
      // 200) with radius 200 and filled with a white-to-dark-gray radial gradient.
      IBitmap image = BriveVik.Drawing.Factories.Instance.CreateBitmap(400, 400);
      IGraphics g = image.CreateGraphics();

      PointF pCenter = new PointF(image.Width / 2f, image.Height / 2f);
      var poly = new PolygonF(pCenter, image.Width / 2f, nEcken);

      RadialGradientBrush br = new RadialGradientBrush(new Drawing.RectangleF(0, 0, image.Width, image.Height), new Color[] { Color.White, Color.DarkGray },
        WrapMode.Clamp, RadialGradientBrush.FlowDirections.Linear);
      
      // Magenta is the key colour: the background is painted with it and turned transparent after
      // drawing. Any magenta in the symbol itself would vanish too.
      g.Clear(Color.Magenta);

      g.FillPolygon(br, poly.Points);
      g.DrawPolygon(Pens.DarkGray, poly.Points);

      // The graphics object is released before MakeTransparent changes the bitmap.
      g.Dispose();

      image.MakeTransparent(Color.Magenta);
      
      return image;
    }
    
    /// <summary>
    /// The FileName doubles as the GlobalImageCache key. Each call puts the triangle bitmap under
    /// that key again and returns a new descriptor that points to it.
    /// </summary>
    internal static TransparentImage GetSufe1DefaultLocationSymbol()
    {
      TransparentImage symbol1 = new TransparentImage();
      symbol1.ColorizeMode = ColorizeMode.Colorize;
      symbol1.EmbedPicture = true;
      symbol1.FileName = "Distriktstandortsymbol (Dreieck)";
      symbol1.LocalizedDescription = string.Format("{0} ({1})", Factories_Resources.Distriktstandortsymbol, Factories_Resources.DefLocSymbol_Dreieck);

      var defSymbol1 = Properties.Resources.LocationDefSymbol1.FromGDI();

      GlobalImageCache.PutImage(symbol1.FileName, defSymbol1);
      return symbol1;
    }

    /// <summary>
    /// Works like the triangle variant, but with the square resource and its own cache key.
    /// </summary>
    internal static TransparentImage GetSufe2DefaultLocationSymbol()
    {
      TransparentImage symbol2 = new TransparentImage();
      symbol2.ColorizeMode = ColorizeMode.Colorize;
      symbol2.EmbedPicture = true;
      symbol2.FileName = "Distriktstandortsymbol (Quadrat)";
      symbol2.LocalizedDescription = string.Format("{0} ({1})", Factories_Resources.Distriktstandortsymbol, Factories_Resources.DefLocSymbol_Quadrat);

      var defSymbol2 = Properties.Resources.LocationDefSymbol2.FromGDI();

      GlobalImageCache.PutImage(symbol2.FileName, defSymbol2);
      return symbol2;
    }

    private TransparentImage GetDefaultLocationSymbol(int nStufe)
    {
      // Levels 1 and 2 use the configured symbols from the global settings. Other levels get a
      // generated polygon.
      if (nStufe == 1)
        return AggregationGlobalSettings.Instance.AggLocSymbol1;
      else if (nStufe == 2)
        return AggregationGlobalSettings.Instance.AggLocSymbol2;

      TransparentImage symbol = new TransparentImage();
      symbol.ColorizeMode = ColorizeMode.Colorize;
      symbol.EmbedPicture = true;

      IImage img = null;
      string id = null;

      // The polygon has nStufe + 2 corners, so level 3 gets a pentagon whose cache key and
      // description use the formatted five-corner name.
      img = GenerateLocationSymbol(nStufe + 2);
      id = string.Format(Factories_Resources.DefLocSymbol_NEck, nStufe + 2);

      symbol.FileName = string.Format("Distriktstandortsymbol ({0})", id);
      symbol.LocalizedDescription = string.Format("{0} ({1})", Factories_Resources.Distriktstandortsymbol, id);

      GlobalImageCache.PutImage(symbol.FileName, img);
      return symbol;
    }

    /// <summary>
    /// Counts how many aggregation structures are chained through BaseLayer. A structure on a plain
    /// base gives 1, and one built on top of it gives 2. Anything else, including null, gives 0.
    /// </summary>
    private int GetStufe(IGeographicStructure gs)
    {
      var aggr = gs as AggregationStructure;
      if (aggr == null)
        return 0;
      return GetStufe(aggr.BaseLayer) + 1;
    }
    
    private void InitStructureLayer(GeographicLayer gl, AggregationBaseLayer abl)
    {
      // The level is passed as Stufe − 1, so first-level structures are styled with j = 0.
      ApplyHierarchicalDependingStyle(gl, GetStufe(abl.Structure) - 1);
      
      if (abl is AggregationPointLayer)
      {
        var pointDataLayer = abl as AggregationMultipointLayer;
        var pl = (AggregationPointLayer)abl;
        var bs = pl.DefaultStyle as BasicPunctiformStyle;
        if (bs!= null)
        {
          // Multipoint layers use AggLayerPointSize. Other point layers use the location point
          // size.
          var size = pointDataLayer == null ? AggregationGlobalSettings.Instance.AggLocLayerPointSize : AggregationGlobalSettings.Instance.AggLayerPointSize;
          bs.Unit = Units.Pixel;
          bs.Size = size.ToScalar(MetricUnit.Means);

          if (pointDataLayer != null)
          {
            // Multipoint symbols grow by one offset per level above the first. For example, level
            // 3 adds two offsets.
            bs.Size += (GetStufe(pointDataLayer.Structure) - 1) * AggregationGlobalSettings.Instance.AggLocLayerPointSizeStufeOffset.ToScalar(MetricUnit.Means);
          }

          if (abl.Structure.StructureType == AggregationStructure.AggregationStructureTypes.Location)
          {
            // Location structures get the symbol for their level; levels other than 1 and 2 get a
            // generated polygon.
            bs.TransparentImage = GetDefaultLocationSymbol(GetStufe(abl.Structure) - 1);
          }

          bs.Brush = AggregationGlobalSettings.Instance.AggLocLayerBrush;

          var psWithLOptions = bs as PunctiformStyleWithLocationOptions;
          if (psWithLOptions != null)
          {
            psWithLOptions.ColorMode = AggregationGlobalSettings.Instance.AggLocLayerColorMode;
          }
        }

        if (pointDataLayer != null)
        {
          // Symbols are clipped at the district area only when the root layer is an
          // EMPointStructure imported with lat/lon geocoding.
          pointDataLayer.EditPropClipAtDistrictArea = ShouldClipSymbols(abl.Structure.RootLayer as EMPointStructure);
        }
      }

      if (abl is AggregationAreaLayerForPoints)
      {
        var al = (AggregationAreaLayerForPoints)abl;
        var fs = al.DefaultStyle as FillTypeOnlyStyle;

        var size = AggregationGlobalSettings.Instance.AggLayerPointSize;

        if (fs != null)
        {
          fs.Style = AggregationGlobalSettings.Instance.StyleForPointBasedDistrictAreas;
          fs.SetServiceProvider(gl);
          fs.Unit = Units.Pixel;
          var rfwidth = AggregationGlobalSettings.Instance.AggLayerRandfaerbungSize;
          var offset = AggregationGlobalSettings.Instance.AggLayerRandfaerbungOffset;
          var min = new MetricFloat(0.1f, MetricUnit.Millimeter);
          // Border width shrinks by one offset per level above the first and never drops below 0.1
          // mm.
          var w = rfwidth - offset * (GetStufe(abl.Structure) - 1);
          if (w < min)
            w = min;
          fs._EditBorderWidth = w.ToScalar(MetricUnit.Means);
        }
      }
    }

    private static bool MapContainsRootLayer(GeographicArea ga, IGeographicStructure root)
    {
      // Only non-aggregation border layers equal to the root structure count. Null arguments give
      // false.
      if (ga == null || root == null)
        return false;

      return ga.FindByType<GeographicLayer>(false)
        .Where(gl => gl.LogicalLayer is ILogicalBorderLayer && !(gl.LogicalLayer is AggregationBaseLayer) &&
                     BaseLayerComparer.Instance.Equals((IGeographicStructure)gl.LogicalLayer, root))
        .FirstOrDefault() != null;
    }

    /// <summary>
    /// j is the zero-based hierarchy level. Deeper levels get thinner area borders but wider
    /// boundary lines.
    /// </summary>
    public static void ApplyHierarchicalDependingStyle(GeographicLayer gl, int j)
    {
      // first branch: AreaLayers
      AggregationAreaLayer al = gl.LogicalLayer as AggregationAreaLayer;
      if (al != null)
      {
        var fs = al.DefaultStyle as FillTypeOnlyStyle;
        if (fs != null)
        {
          fs.Style = AggregationGlobalSettings.Instance.StyleForDistrictAreas;
          fs.SetServiceProvider(gl);
          var rfwidth = AggregationGlobalSettings.Instance.AggLayerRandfaerbungSize;
          var offset = AggregationGlobalSettings.Instance.AggLayerRandfaerbungOffset;
          var min = new MetricFloat(0.1f, MetricUnit.Millimeter);

          fs.Unit = Units.Pixel;
          // With a border size of 1 mm and an offset of 0.3 mm, j = 2 gives 0.4 mm. j = 4 would
          // give −0.2 mm, which is raised to the 0.1 mm minimum.
          var w = rfwidth - offset * j;
          if (w < min)
            w = min;
          fs._EditBorderWidth = w.ToScalar(MetricUnit.Means);

          // A read-only structure's areas are filled with a transparent brush, so only their
          // border is drawn.
          bool isSperrung = al.Structure != null && al.Structure.ReadOnly;
          if (isSperrung)
          {
            fs.Style = FillTypeOnlyStyle.Styles.Fill;
            fs.EinheitlichBrush = new BriveVik.Drawing.SolidBrush(Color.Transparent);
          }
        }
      }

      // second branch: BorderLayers
      AggregationBorderLayer bl = gl.LogicalLayer as AggregationBorderLayer;
      if (bl != null)
      {
        var inwardStyle = bl.DefaultStyle as BasicLinearStyle;
        if (inwardStyle != null)
        {
          inwardStyle.SetServiceProvider(gl);
          // Line width grows linearly with the level: level j uses (j + 1) times the configured
          // border size. That size is converted to coordinates for this layer and then divided by
          // the layer's coordinates per metre.
          var size = AggregationGlobalSettings.Instance.AggLayerBorderSize * (j + 1);
          TraceHelper.Assert(inwardStyle.Unit == Units.Coord, false);
          inwardStyle.Pen.Width = (float)(LayoutMetricHelper.GetDistanceInCoords(size, gl) / bl.CoordinatesPerMeter);
          inwardStyle.EditColor = AggregationGlobalSettings.Instance.AggLayerBorderColor;
        }

        var outwardStyle = bl.OutwardStyle as BasicLinearStyle;
        if (outwardStyle != null)
        {
          if (inwardStyle != null)
          {
            outwardStyle.Unit = inwardStyle.Unit;
            // The outward pen is cloned from the inward one so that setting its colour to
            // transparent below does not change the inward line.
            outwardStyle.Pen = (Pen)inwardStyle.Pen.Clone();
          }

          // When the map already shows the root structure's own border layer, the outward line is
          // made transparent.
          if (MapContainsRootLayer(gl.GeographicArea, bl.Structure.RootLayer))
          {
            outwardStyle.Pen.Color = Color.Transparent;
          }

          TraceHelper.Assert(outwardStyle.Unit == Units.Coord, false);

          BorderLayerLinearStyle bll = outwardStyle as BorderLayerLinearStyle;
          if (bll != null)
          {
            // The outward line is kept out of the legend.
            bll.SichtbarInLegende = false;
          }
        }
      }

      // third branch: TextLayers
      AggregationTextLayer tl = gl.LogicalLayer as AggregationTextLayer;
      if (tl != null)
      {
        var style = tl.DefaultStyle as BasicTextualStyle2;
        if (style != null)
        {
          style.SetServiceProvider(gl);
          style.Brush = new BriveVik.Drawing.SolidBrush(AggregationGlobalSettings.Instance.AggLayerTextColor);

          // Every aggregation text layer except district-location text layers is sized in map
          // coordinates, so its labels scale with the map.
          bool isSufeTextlayer = !(gl.LogicalLayer is DistrictLocationsTextLayer);
          var font = AggregationGlobalSettings.Instance.AggLayerFont.AssignUnitRaw(BriveVik.Drawing.GraphicsUnit.World);
          if (isSufeTextlayer)
          {
            style.Unit = Units.Coord;
            // The configured font size is converted to centimetres and multiplied by this layer's
            // coordinates per centimetre to get a world-unit font size.
            float sizeInCm = font.Size.ChangeUnit(MetricUnit.Means, MetricUnit.Centimeter);
            float coordsPerCm = LayoutMetricHelper.GetCoordsPerCm(gl);
            var f = new BriveVik.Drawing.Font(font.FontFamily, sizeInCm * coordsPerCm, font.Style, BriveVik.Drawing.GraphicsUnit.World);
            style.Font = f;
          }
          else
          {
            // District-location labels keep the configured font with pixel units, so they stay the
            // same size on screen.
            style.Unit = Units.Pixel;
            style.Font = font;
          }
        }
      }
    }

    private bool ShouldClipSymbols(EMPointStructure ps)
    {
      // Only point structures carrying informational import data can be clipped; all others return
      // false.
      if (ps == null)
        return false;

      var ipsid = ps.InformationalPointStructureInitializationData as PointStructureInformationalImportData;
      if (ipsid == null)
        return false;

      return ipsid.IsLatLonGeocoded;
    }

    #region IFactoryBindingInformation-Member

    ISI IFactoryBindingInformation.GetBindings(GeographicLayer gl)
    {
      // Yields lazily the layer-to-structure bindings registered from this layer's name in the
      // document's binding manager.
      foreach (var b in this.Document.DataBindingManager.FindFrom<LayerToStructureBinding>(gl.Name))
      {
        yield return b;
      }
    }

    void IFactoryBindingInformation.CreateBindings(GeographicLayer gl)
    {
      // Creates the same binding Finish adds, but without checking InsertBindings.
      LayerToStructureBinding binding = new LayerToStructureBinding(this.Document, gl);
      DocumentHelper.CreateBinding(this.Document, binding, binding.BindFrom, binding.BindTo, false, true);
    }

    #endregion

  }
}
