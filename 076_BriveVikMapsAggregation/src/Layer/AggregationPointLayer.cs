/*
 * Draws one symbol for each representative point of the root-layer elements that make up an
 * aggregate of the layer's structure, all in one punctiform default style. Draw passes the current
 * district keys to DrawPoints. DrawPoints gets each aggregate's point cloud from GetPunktwolke,
 * which maps root area keys to the representative points of root elements and projects them into
 * layer space when needed. It then filters the points by clip bounds and mask and calls a draw
 * callback per point. Picking runs the other way: root elements whose representative point falls
 * in a style-sized square around the click are mapped back to their aggregation keys.
 * DrawSelection outlines the styled rectangles of each selected aggregate, and the editor class at
 * the end builds property pages for a layer instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Common.Comparison;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Layer.Helper;
using BriveVik.Maps.Aggregation.Layer.SpecialStyles;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Layer {
  [DefaultResourceClass(typeof(Layer_Resources))]
  public class AggregationPointLayer : AggregationBaseLayer, ILogicalPointLayer, ISelectionAreaPainter, IIconProvider {
    #region SONSTIGEs
    /// <summary>
    /// Counts consecutive calls to GetInvalidationArea that arrived less than 100 ms after the
    /// previous one; a longer gap resets it to zero.
    /// </summary>
    private int m_nInvalidations;
    private static readonly Brush s_brHatch;
    /// <summary>
    /// Runs once before the type is first used: it builds the shared hatch brush and registers the
    /// type with the property-spec description provider.
    /// </summary>
    static AggregationPointLayer() {
      s_brHatch = new BriveVik.Drawing.Drawing2D.HatchBrush(BriveVik.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal,
                                                  Color.Black,
                                                  Color.Transparent);
      LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationPointLayer));
    }
    #endregion
    /// <summary>
    /// Starts as a BasicPunctiformStyle; several drawing methods cast this field or DefaultStyle to
    /// BasicPunctiformStyle.
    /// </summary>
    private IPunctiformStyle m_defStyle = new BasicPunctiformStyle();
    /// <summary>
    /// Tick count of the previous GetInvalidationArea call with non-null changed aggregates, used
    /// to measure the gap between calls.
    /// </summary>
    private long m_lastInvalidation = long.MinValue;

    /// <summary>
    /// Initialisiert das <see cref="AggregationPointLayer"/>.
    /// </summary>
    public AggregationPointLayer()
      : base() {
      // The initial style is made scale-dependent here; the DefaultStyle setter and ReadXml do the
      // same after they replace the style.
      MakeStyleScaleDependent();
    }

    #region LayerElements
    /// <summary>
    /// Each element is an AggregationPointElement bound to this layer and its key, matching the
    /// type that ElementType reports.
    /// </summary>
    protected override ILayerElement CreateElement(object key) {
      return new Elements.AggregationPointElement(this, key);
    }

    public override Type ElementType {
      get {
        return typeof(Elements.AggregationPointElement);
      }
    }
    #endregion

    #region IL2Layer Members
    /// <summary>
    /// Liefert/Setzt den Standard-Punktstyle. Wirft eine ArgumentException bei Versuchen einen ungültigen Style zu setzen.
    /// </summary>
    public IStyle DefaultStyle {
      // InitStyle runs on every read, before the style is handed out.
      get {
        InitStyle(m_defStyle);
        return m_defStyle;
      }
      // Null also fails the type check and throws. Assigning the current instance returns without
      // raising any event. Otherwise the new style is made scale-dependent before the
      // property-changed, styles-changed and invalidated events are raised.
      set {
        if (!(value is IPunctiformStyle)) {
          throw new ArgumentException("Style must be an IPunctiformStyle");
        }
        if (value == m_defStyle) return;
        IStyle oldSt = m_defStyle;
        m_defStyle = value as IPunctiformStyle;
        MakeStyleScaleDependent();

        RaiseComponentPropertyChanged("DefaultStyle", oldSt, m_defStyle);
        RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason.Unknown);
        RaiseInvalidated();
      }
    }

    /// <summary>
    /// Converts the style's Size, given in its Unit, to output size through the styling context; it
    /// gives 0 when there is no context.
    /// </summary>
    public float GetScaleAdaptedDefaultStyleWidth(IStylingContext stylingContext) {
      IPunctiformStyle ps = DefaultStyle as IPunctiformStyle;
      if (ps != null && stylingContext != null) {
        return stylingContext.ToOutputSize(ps.Size, ps.Unit);
      }
      return 0f;
    }
    #endregion

    /// <summary>
    /// A change without a key list is only expected when the reference or the property store was
    /// replaced; the whole parent placement is then invalidated.
    /// </summary>
    protected override IEnumerable<RectangleF> GetInvalidationArea(AggregatesChangedEventArgs e) {
      if (e.ChangedAggregates == null) {
        TraceHelper.Assert(e.HasReason(AggregatesChangedEventArgs.Reasons.ReferenceReplaced)
          || e.HasReason(AggregatesChangedEventArgs.Reasons.PropertyStoreReplaced));
        yield return this.Structure.ParentPlacement;
        yield break;
      }
      // Invalidierungen bremsen: bei sehr häufigen Änderungen wird der gesamte Bereich invalidiert
      long now = Environment.TickCount;
      // Example: calls at ticks 1000, 1050 and 1120 raise the counter to 1 and then 2, while a gap
      // of 100 ms or more resets it. The 21st rapid call in a row invalidates the whole placement.
      if ((now - m_lastInvalidation) < 100) {
        m_nInvalidations += 1;
      }
      else {
        m_nInvalidations = 0;
      }
      m_lastInvalidation = now;
      if (m_nInvalidations > 20) {
        yield return this.Structure.ParentPlacement;
        yield break;
      }

      // If any key's area shape is not calculated yet, the whole placement is yielded and the loop
      // stops. Rectangles already yielded for earlier keys stay in the sequence.
      foreach (object key in e.ChangedAggregates) {
        if (key == null) continue;
        if (!this.Structure.IsAreaShapeCalculated(key)) {
          yield return this.Structure.ParentPlacement;
          break;
        }
        IEnumerable<PointF> r = GetPunktwolke(key);
        foreach (PointF p in r) {
          // Inflate adds the size on each side, so a style size of 8 gives a 16 by 16 rectangle
          // centred on the point.
          RectangleF rctInval = new RectangleF(p, SizeF.Empty);
          rctInval.Inflate(m_defStyle.Size, m_defStyle.Size);
          yield return rctInval;
        }
      }
    }

    /// <summary>
    /// Only an AggregationStructure is supported; any other structure throws. A null key list or a
    /// missing root layer gives an empty array, and root keys without an element are skipped. The
    /// points stay in structure coordinates.
    /// </summary>
    private static IEnumerable<PointF> GetPunktwolke(IGeographicStructure st, object key) {
      if (st is AggregationStructure) {
        AggregationStructure ast = (AggregationStructure)st;
        List<PointF> ret = new List<PointF>();
        IEnumerable<object> rootKeys = AggregationStructure.GetRootAreaKeysIn(ast, key, AggregationStructure.CheckAreaInFlags.AddMissingBaseAreasToDbNull);
        if (rootKeys == null || ast.RootLayer == null) {
          return new PointF[0];
        }
        foreach (object kVdx in rootKeys) {
          ILayerElement ele = ast.RootLayer.Elements[kVdx];
          if (ele == null) continue;
          ret.Add(ele.RepresentativePoint);
        }
        return ret;
      }
      throw new InvalidOperationException("Ungültiges Element");
    }

    /// <summary>
    /// ToArray makes the projection run once, so callers iterate a fixed array of layer-space
    /// points.
    /// </summary>
    internal virtual IEnumerable<PointF> GetPunktwolke(object key) {
      IEnumerable<PointF> pts = GetPunktwolke(Structure, key);
      IEnumerable<PointF> pts2 = pts;
      if (!IsProjectionStructureToLayerIdentity) {
        pts2 = from _fptNonProj in pts2
               select this.ProjectionStructureToLayer.Transform(_fptNonProj);
      }
      return pts2.ToArray();
    }

    /// <summary>
    /// Builds a square centred on the point whose side is the scale-adapted style width. For
    /// example, width 10 at (100, 50) gives (95, 45, 10, 10); an empty point gives an empty
    /// rectangle.
    /// </summary>
    internal RectangleF GetStyledOnePointBounds(PointF fptCentroid, IStylingContext stylingContext) {
      if (fptCentroid.IsEmpty) return RectangleF.Empty;
      float width = GetScaleAdaptedDefaultStyleWidth(stylingContext);
      RectangleF rct = new RectangleF(fptCentroid.X - width / 2, fptCentroid.Y - width / 2, width, width);
      return rct;
    }

    /// <summary>
    /// Same square as GetStyledOnePointBounds, but its side comes from GetDefaultWidth and does not
    /// depend on a styling context.
    /// </summary>
    internal RectangleF GetOnePointBounds(PointF fptCentroid) {
      if (fptCentroid.IsEmpty) return RectangleF.Empty;
      float width = GetDefaultWidth();
      RectangleF rct = new RectangleF(fptCentroid.X - width / 2, fptCentroid.Y - width / 2, width, width);
      return rct;
    }

    /// <summary>
    /// An empty point yields an empty polygon rather than a degenerate one.
    /// </summary>
    internal PolygonF GetOnePointShape(PointF fptCentroid) {
      RectangleF rct = GetOnePointBounds(fptCentroid);
      if (rct.IsEmpty) return new PolygonF();
      return new PolygonF(rct);
    }

    internal PolygonF GetStyledOnePointShape(PointF fptCentroid, IStylingContext stylingContext) {
      RectangleF rct = GetStyledOnePointBounds(fptCentroid, stylingContext);
      if (rct.IsEmpty) return new PolygonF();
      return new PolygonF(rct);
    }

    /// <summary>
    /// When the structure returns no brush for a key, DrawNormal draws nothing for that aggregate.
    /// </summary>
    protected virtual Brush GetBrush(object key) {
      return Structure.GetAggregateBrush(key);
    }

    /// <summary>
    /// The output height is the style size in output units, and the width is scaled by the image's
    /// aspect ratio; a 20 by 10 image with size 12 is drawn 24 by 12. A hardcoded output draws with
    /// the full prepared brush, while any other image is tinted with a single colour.
    /// </summary>
    public static void DrawSymbolWithBrush(DrawArgs drawArgs, PointF fptCentroid, BasicPunctiformStyle ps, Brush br, Pen p) {
      BriveVik.Common.Graphics.TransparentImage.HardcodedImages.IHardcodedGraphicsOutput hgo
        = ps.TransparentImage.GetAsHardcodedGraphicsOutput();

      float ratio = (float)ps.TransparentImage.Size.Width / (float)ps.TransparentImage.Size.Height;
      float width = drawArgs.StylingContext.ToOutputSize(ps.Size, ps.Unit);
      SizeF sizeOutput = new SizeF(width * ratio, width);
      MultipointLayerStyle mps = ps as MultipointLayerStyle;
      if (hgo != null) {
        RectangleF rct = new RectangleF(fptCentroid, SizeF.Empty);
        rct.Inflate(sizeOutput.Width / 2f, sizeOutput.Height / 2f);
        Brush bPrepared = br;
        if (mps != null) {
          bPrepared = mps.Prepare(bPrepared);
        }
        // The brush is prepared for the symbol rectangle, and the scope is disposed as soon as the
        // symbol is drawn.
        using (PrepareBrushInplaceScope pbs = new PrepareBrushInplaceScope(bPrepared)) {
          pbs.PrepareForDrawing(drawArgs.Graphics, rct);
          hgo.Draw(drawArgs.Graphics, sizeOutput, fptCentroid, pbs.Brush, p);
        }
        return;
      }
      // The tint is the pen colour, overridden by the brush's representative colour when a brush
      // is given; with neither, it stays transparent.
      Color col = Color.Transparent;
      if (p != null) {
        col = p.Color;
      }
      if (br != null) {
        if (mps != null) {
          br = mps.Prepare(br);
        }
        col = CommonBrush.GetRepresentativeColor(br);
      }
      BriveVik.Common.Graphics.TransparentImage.TransparentImageDrawArgs drawArgsTI
        = new BriveVik.Common.Graphics.TransparentImage.TransparentImageDrawArgs(
                                        drawArgs.Graphics,
                                        sizeOutput,
                                        fptCentroid,
                                        col);
      ps.TransparentImage.DrawImages(drawArgsTI);
    }

    /// <summary>
    /// Callback used by Draw, drawing with the aggregate's brush and no pen.
    /// </summary>
    private void DrawNormal(DrawArgs drawArgs, PointF fptCentroid, object key) {
      BasicPunctiformStyle bps = (BasicPunctiformStyle)m_defStyle;
      Brush br = GetBrush(key);
      if (br == null) return;
      DrawSymbolWithBrush(drawArgs, fptCentroid, (BasicPunctiformStyle)this.DefaultStyle, br, null);
    }

    /// <summary>
    /// Outlines the styled square of one point with the selection border pen.
    /// </summary>
    private void DrawSelected(DrawSelectionArgs e, PointF fptCentroid, object key) {
      BasicPunctiformStyle bps = (BasicPunctiformStyle)m_defStyle;
      PolygonF plForRepaint = GetStyledOnePointShape(fptCentroid, e.StylingContext);
      if (plForRepaint != null && !plForRepaint.IsEmpty) {
        e.Graphics.DrawPolygon(e.BorderStyle, plForRepaint.Points);
      }
    }

    /// <summary>
    /// A point counts as visible when there is no mask or the mask contains it.
    /// </summary>
    protected virtual bool IsPointVisible(object key, PointF fpt) {
      return Mask == null || MaskGeometryOps.Contains(Mask, fpt);
    }

    /// <summary>
    /// Intersects the current clip with the area shapes of the keys; an empty key list leaves the
    /// clip unchanged, and a single key uses its path directly.
    /// </summary>
    protected void DoClipAtDistrictArea(IGraphics grfx, IEnumerable<object> keys) {
      object[] akeys = keys.ToArray();
      if (akeys.Length < 1) {
        return;
      }
      if (akeys.Length == 1) {
        PolyPolygonF ppol = PolygonClippingOps.ClipPolygon(grfx, GetAreaShape(akeys[0]), 0f, true);
        grfx.SetClip(ppol.GetPath(grfx.DrawingFactory), CombineMode.Intersect);
        return;
      }

      // A new region is infinite, so it is emptied before the district areas are united into it.
      // The paths stay alive: a back end may keep them in the clip it sets.
      IRegion rgn = grfx.DrawingFactory.CreateRegion();
      rgn.MakeEmpty();
      foreach (object key in akeys) {
        PolyPolygonF ppol = PolygonClippingOps.ClipPolygon(grfx, GetAreaShape(key), 0f, true);
        rgn.Union(ppol.GetPath(grfx.DrawingFactory));
      }
      grfx.SetClip(rgn, CombineMode.Intersect);
      rgn.Dispose();
    }
    /// <summary>
    /// When true, DrawPoints clips each aggregate's symbols to that aggregate's own area.
    /// </summary>
    protected virtual bool ClipAtDistrictArea { get { return false; } }

    /// <summary>
    /// Draws nothing until the structure is ready and the default style is visible at the current
    /// scale.
    /// </summary>
    private void DrawPoints(DrawArgs drawArgs, IEnumerable keys, DrawPointCallback dpc) {
      if (Structure == null || !Structure.Ready) return;
      if (DefaultStyle == null || !IsVisibleScaleDependent(drawArgs.StylingContext, DefaultStyle)) return;

      IGraphics grfx = drawArgs.Graphics;
      // The clip bounds are inflated by the style size so that symbols centred just outside them
      // still get drawn. When the clip is empty, points are not filtered by the clip bounds.
      bool clipIsEmpty = grfx.Clip.IsEmpty(grfx);
      RectangleF rctClip = grfx.ClipBounds;
      rctClip.Inflate(m_defStyle.Size, m_defStyle.Size);
      BasicPunctiformStyle bps = (BasicPunctiformStyle)m_defStyle;
      Mirroring mirroring = new Mirroring();
      foreach (object key in keys) {
        GraphicsState state = null;
        // The state is saved per key and restored in finally, so one aggregate's area clip never
        // carries over to the next.
        if (ClipAtDistrictArea) {
          state = grfx.Save();
          DoClipAtDistrictArea(grfx, new object[] { key });
        }
        try {
          foreach (PointF fpt in GetPunktwolke(key)) {
            if (fpt.IsEmpty) continue;
            if (!clipIsEmpty && !rctClip.Contains(fpt)) continue;
            if (!IsPointVisible(key, fpt)) continue;
            // EndMirror runs in finally, so a failing callback cannot leave the mirroring active.
            mirroring.BeginMirror(grfx, fpt);
            try {
              dpc(drawArgs, fpt, key);
            }
            finally {
              mirroring.EndMirror(grfx);
            }
          }
        }
        finally {
          if (state != null) grfx.Restore(state);
        }
      }
    }

    /// <summary>
    /// The styling context is stored before drawing so later operations can reuse it.
    /// </summary>
    public override void Draw(DrawArgs drawArgs) {
      if (Structure == null) return;
      LastStylingContext = drawArgs.StylingContext;
      DrawPoints(drawArgs, Structure.CurrentDistrictKeys, new DrawPointCallback(DrawNormal));
    }

    /// <summary>
    /// Uses the root layer's spatial query when it offers one; otherwise every root element is a
    /// candidate.
    /// </summary>
    private IEnumerable<object> _GetRootKeysForPickCheckRaw(ElementsInRectArgs args) {
      if (args == null) throw new ArgumentNullException("args");
      IGetElementsInSupport gei = Structure.RootLayer as IGetElementsInSupport;
      if (gei != null) {
        return gei.GetIn(args).Cast<ILayerElement>().Select(lel => lel.Key);
      }
      return Structure.RootLayer.Elements.Cast<ILayerElement>().Select(lel => lel.Key);
    }

    /// <summary>
    /// Keeps only candidates whose representative point lies inside the requested area.
    /// </summary>
    private IEnumerable<object> GetRootKeysForPickCheck(ElementsInRectArgs args) {
      if (args == null) throw new ArgumentNullException("args");
      foreach (object kLayElemntsRaw in _GetRootKeysForPickCheckRaw(args)) {
        if (args.Bereich.Contains(Structure.RootLayer.Elements[kLayElemntsRaw].RepresentativePoint)) {
          yield return kLayElemntsRaw;
        }
      }
    }

    /// <summary>
    /// The pick area is a square with the style size as its side; size 10 at (50, 50) gives (45,
    /// 45, 10, 10). The tree with the general key comparer keeps each aggregation key once, even
    /// when several root elements map to the same aggregate.
    /// </summary>
    protected override ArrayList GetPickedKeys(PickArgs args) {
      if (this.Structure == null) {
        return base.GetPickedKeys(args);
      }

      RectangleF relevantArea = new RectangleF(args.Point.X - m_defStyle.Size / 2, args.Point.Y - m_defStyle.Size / 2,
                m_defStyle.Size, m_defStyle.Size);
      // BST vereint AggregationKeys

      BST<object> bst = new BST<object>();
      bst.Comparer = (IComparer<object>)LTGeneralKeyComparer.Instance;

      ElementsInRectArgs eargs = new ElementsInRectArgs(relevantArea, args.MeasurementGraphicsSource,
                                args.StylingContext, args.IgnoreVisibility, args.Toleranz);
      foreach (object kLayElemntsRaw in GetRootKeysForPickCheck(eargs)) {
        foreach (object kAgg in AggregationStructure.GetAggregationKeys(Structure, kLayElemntsRaw)) {
          if (!bst.Contains(kAgg)) {
            bst.Add(kAgg);
          }
        }
      }

      return new ArrayList(bst.ToArray());
    }

    #region ReadWrite
    /// <summary>
    /// Base data is read first, then the "Style" element with the current style passed to the
    /// reader. The result is made scale-dependent again.
    /// </summary>
    public override void ReadXml(XmlReader reader) {
      LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
      h.ReadElements(base.ReadXml);
      m_defStyle = (IPunctiformStyle)h.Read("Style", (IXmlSerializable)m_defStyle);
      MakeStyleScaleDependent();
    }

    /// <summary>
    /// Writes in the same order that ReadXml reads: base class first, then "Style".
    /// </summary>
    public override void WriteXml(XmlWriter writer) {
      LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
      h.WriteBaseClass(base.WriteXml);
      h.Write("Style", (IXmlSerializable)m_defStyle);
    }
    #endregion

    protected override IStyle GetDefaultStyle() {
      return this.DefaultStyle;
    }

    /// <summary>
    /// A style that is not punctiform becomes null and makes the setter throw. Otherwise the setter
    /// raises its own events, and this method raises property-changed again along with
    /// colored-element and scale-dependent-styles changes.
    /// </summary>
    protected override void SetDefaultStyle(IStyle st) {
      IPunctiformStyle oldSt = m_defStyle;
      this.DefaultStyle = st as IPunctiformStyle;

      RaiseComponentPropertyChanged("DefaultStyle", oldSt, this.DefaultStyle);
      RaiseColoredElementChanged();
      RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason.Unknown);
    }

    #region Anzeige
    private delegate void DrawPointCallback(DrawArgs drawArgs, PointF fptCentroid, object key);

    public virtual bool UseDrawSelection { get { return true; } }

    /// <summary>
    /// Draws in device space: the current transform is captured and reset, and each path and bounds
    /// rectangle is mapped with the captured matrix. A single-point aggregate gets a filled,
    /// bordered rectangle. Larger ones get a fill clipped to the union of their squares plus a
    /// massive-fill band just outside that union.
    /// </summary>
    public void DrawSelection(DrawSelectionArgs e) {
      IGraphics grfx = e.Graphics;
      if (grfx == null || e.BorderStyle == null) return;
      grfx.Transform.Inverted();
      if (Structure == null || !Structure.Ready) return;

      //werfen wir einen Blick auf unsere symbolisierung:
      BasicPunctiformStyle bps = (BasicPunctiformStyle)this.DefaultStyle;
      float ratio = (float)bps.TransparentImage.Size.Width / (float)bps.TransparentImage.Size.Height;

      GraphicsState state = grfx.Save();
      Matrix mat = grfx.Transform;
      using Pen pnWitdhTwiceForExclude = (Pen)e.BorderStyle.Clone();
      pnWitdhTwiceForExclude.Width = pnWitdhTwiceForExclude.Width * 2;

      grfx.ResetTransform();
      try {
        foreach (object key in m_selection) {
          List<RectangleF> rcts = new List<RectangleF>();
          IGraphicsPath gpMain = grfx.DrawingFactory.CreateGraphicsPath(FillMode.Winding);
          IGraphicsPath paExclude = null;

          // Stays at the sentinel when the key has no non-empty point; that key is then skipped
          // after its path is disposed.
          RectangleF rctBound = RectangleF.EmptyGstv;
          int nPoints = 0;
          foreach (PointF fpt in GetPunktwolke(key)) {
            if (!fpt.IsEmpty) {
              RectangleF rct = GetStyledOnePointShape(fpt, e.StylingContext).BoundingBox;
              gpMain.AddRectangle(rct);
              if (rctBound.IsEmpty) {
                rctBound = rct;
              }
              else {
                rctBound = RectangleF.Union(rct, rctBound);
              }
              nPoints += 1;
            }
          }
          if (rctBound == RectangleF.EmptyGstv) {
            gpMain.Dispose();
            continue;
          }
          gpMain.Transform(mat);
          rctBound = rctBound.TransformRect(mat);
          // The rectangle is grown by the border width so the border lies outside the symbols.
          rctBound.Inflate(e.BorderStyle.Width, e.BorderStyle.Width);
          try {
            if (nPoints == 1) {
              if (e.FillStyle != null) {
                grfx.FillRectangle(e.FillStyle, rctBound);
              }
              grfx.DrawRectangle(e.BorderStyle, rctBound.X, rctBound.Y, rctBound.Width, rctBound.Height);
              // The continue still passes through finally, which disposes the paths.
              continue;
            }

            // Anzeige vereinigter Formen mit Ausblendung
            IGraphicsStateEx gsMain = grfx.SaveClip();
            grfx.SetClip(gpMain, CombineMode.Intersect);
            if (e.FillStyle != null) {
              grfx.FillRectangle(e.FillStyle, rctBound);
            }
            grfx.RestoreClip(gsMain);

            IGraphicsStateEx gsExclude = grfx.SaveClip();
            paExclude = (IGraphicsPath)gpMain.Clone();
            paExclude.Widen(pnWitdhTwiceForExclude);
            grfx.SetClip(paExclude, CombineMode.Intersect);
            // Excluding the union itself leaves only the ring between the widened outline and the
            // symbols.
            grfx.SetClip(gpMain, CombineMode.Exclude);
            if (e.MassiveFillStyle != null) {
              grfx.FillRectangle(e.MassiveFillStyle, rctBound);
            }
            grfx.RestoreClip(gsExclude);
          }
          finally {
            gpMain.Dispose();
            if (paExclude != null) paExclude.Dispose();
          }

        }
      }
      finally {
        if (state != null) grfx.Restore(state);
      }
    }
    #endregion
    /// <summary>
    /// A gray point icon with the structure's bitmaps added on top.
    /// </summary>
    public virtual Drawing.IImage GetIcon(IconProviderArgs args) {
      IBitmap bmpIcon = (IBitmap)IconSupport.GetPointIcon(Color.Gray, args.Size);
      Helper.IconHelper.AddStrukturBitmaps(bmpIcon, this.Structure);
      return bmpIcon;
    }

    /// <summary>
    /// After the base handling, the default style is scaled by the same factors so the symbol size
    /// follows the projection.
    /// </summary>
    protected override void OnProjectionChanged(SpatialReference htFrom, SpatialReference htTo, float scaleX, float scaleY) {
      base.OnProjectionChanged(htFrom, htTo, scaleX, scaleY);
      if (m_defStyle != null) {
        m_defStyle.Scale(scaleX, scaleY);
      }
    }
  }

  /// <summary>
  /// Stellt einen Editor für AggregationPointLayer bereit.
  /// </summary>
  [EditorFor(typeof(AggregationPointLayer), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class AggregationPointLayerEditor : BriveVik.Common.Winforms.ComponentModel.BaseLayerEditor {

    protected override Type GetLayerType() {
      return typeof(AggregationPointLayer);
    }

    /// <summary>
    /// Only the first instance is used; if it is not an AggregationPointLayer, the empty result is
    /// returned.
    /// </summary>
    protected override BriveVik.Common.Winforms.ComponentModel.CreatePropertyPagesResult InternalCreatePropertyPages(BriveVik.Common.Winforms.ComponentModel.PropertyPageEditorArgs args) {
      AggregationPointLayer apl = args.Instances.FirstOrDefault() as AggregationPointLayer;
      if (apl == null) {
        return BriveVik.Common.Winforms.ComponentModel.CreatePropertyPagesResult.Empty;
      }
      return new BriveVik.Common.Winforms.ComponentModel.CreatePropertyPagesResult(
                            apl.GetPropertyPages(null, Layer_Resources.Layout), true);
    }
  }
}
