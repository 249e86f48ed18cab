/*
 * Draws an aggregation layer whose elements are areas. The AreaPaint handler gives each area a
 * brush and pen; by default that is the structure's aggregate brush passed through the layer's
 * FillTypeOnlyStyle. Draw first builds a PenBrushLookup, applies the mask and lets the next
 * visible nearby aggregation layer clip away its opaque areas. It then fills shapes directly,
 * draws aggregatable brushes through the root layer with a _BaseAreaDraw controller, and finally
 * strokes outlines. Sperrung and selection drawing share DrawAreasFilteredUniform, which clips the
 * graphics to the elements a predicate accepts and fills the clip with one brush. The default
 * style is shared by drawing, invalidation, clipping and XML.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common;
using BriveVik.Common.Comparison;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;

using BriveVik.Geometry;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using Drawing2D = BriveVik.Drawing.Drawing2D;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.Geometry;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Special;

using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Layer.Helper;
using BriveVik.Maps.Aggregation.Layer.Internal;
using BriveVik.Maps.Aggregation.Layer.SpecialStyles;
using BriveVik.Maps.Aggregation.References;

using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using AggregationStructureEvents = BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;

namespace BriveVik.Maps.Aggregation.Layer
{
    #region AggregationAreaLayer

    /// <summary>
    /// Ein Layer für Aggregationen. Die Elemente sind Geofeatures vom GeofeatureTyp 'Flaeche'.
    /// </summary>
    [BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(Layer_Resources))]
    public class AggregationAreaLayer : AggregationBaseLayer, ILogicalAreaLayer, 
        ISimpleMaskable, IPickSupport, ISelectionAreaPainter, IMaskProvider, IInvariantMaskProvider, 
        IColoredLayer, IIconProvider, INeighbourIterator, ISperrungPainter
    {
        #region Fields

        /// <summary>
        /// Style that DefaultAreaPaint applies to every aggregate brush. It also sets the clip
        /// margin, the invalidation path and the hatch shortcut in ClipOpaquePaintedArea. It is
        /// replaced through the DefaultStyle setter, SetDefaultStyle and ReadXml.
        /// </summary>
        private FillTypeOnlyStyle m_defStyle;
        /// <summary>
        /// Paint Handler für den Layer
        /// </summary>
        protected AreaPaintHandler m_areaPaint;

        /// <summary>
        /// Created lazily on the first GetReferenceLockBrush call, using the caller's drawing
        /// factory, and then shared by every instance.
        /// </summary>
        private static Brush s_referenceLockBrush = null;
        /// <summary>
        /// When true, Draw resets the graphics transform and transforms shapes itself with the
        /// saved matrix. When false, shapes stay in world coordinates and device margins are
        /// divided by the matrix x scale.
        /// </summary>
        private static bool TransformShapesBeforePaint = false;

        private static Brush s_brHatch = new Drawing2D.HatchBrush(Drawing2D.HatchStyle.Percent10, 
                                                                  Color.Black, 
                                                                  Color.Transparent);

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Registers the type with the property grid description provider once, before the first
        /// instance or static member is used.
        /// </summary>
        static AggregationAreaLayer()
        {
            BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationAreaLayer));
        }

        /// <summary>
        /// Konstruiert einen neuen AggregationAreaLayer
        /// </summary>
        public AggregationAreaLayer()
        {
            // AreaPaint comes first: m_areaPaint is still null, so the setter stores the handler
            // and raises invalidation. The style must be created before MakeStyleScaleDependent,
            // which works on m_defStyle.
            this.AreaPaint = this.DefaultAreaPaint;
            this.m_defStyle = CreateDefaultStyle();
            this.MakeStyleScaleDependent();
        }

        #endregion Constructor

        #region GetLayerGeometriesName

		/// <summary>
		/// Display name for this layer's geometries, taken from the areas resource string.
		/// </summary>
		protected override string GetLayerGeometriesName
		{
			get
			{
                return Layer_Resources.Flaechen;
			}
		}

        #endregion GetLayerGeometriesName

        #region IGeographicStructure

        /// <summary>
        /// Wraps each key in an AggregationAreaElement bound to this layer, matching the type that
        /// ElementType reports.
        /// </summary>
        protected override ILayerElement CreateElement(object key)
        {
            return new AggregationAreaElement(this, key);
        }

        /// <summary>
        /// Typ des Layers
        /// </summary>
        /// <value></value>
        public override Type ElementType
        {
            get
            {
                return typeof(AggregationAreaElement);
            }
        }
        #endregion IGeographicStructure

        #region Default-Style

        /// <summary>
        /// CreateDefaultStyle
        /// </summary>
        /// <returns>FillTypeOnlyStyle</returns>
        protected virtual FillTypeOnlyStyle CreateDefaultStyle()
        {
            // Called from the constructor before MakeStyleScaleDependent; an override must return
            // a FillTypeOnlyStyle, because the field and the setter accept nothing else.
            return new AreaLayerStyle();
        }

        /// <summary>
        /// Eigenschaft, um den Stil der Geofeatures zu erhalten oder festzulegen.
        /// </summary>
        public IStyle DefaultStyle
        {
            get
            {
                // InitStyle runs on every read, so callers get the style already prepared for this
                // layer.
                this.InitStyle(this.m_defStyle);
                return this.m_defStyle;
            }
            set
            {
                // A null value also fails this test, since "is" is false for null, so the setter
                // never stores null. Assigning the current instance again returns before any event
                // is raised.
                if (!(value is FillTypeOnlyStyle))
                {
                    throw new ArgumentException("Style must be an FillTypeOnlyStyle");
                }
                if (value == this.m_defStyle)
                    return;
                IStyle old = this.m_defStyle;
                this.m_defStyle = value as FillTypeOnlyStyle;
                this.MakeStyleScaleDependent();

                // Listeners of scale dependent styles are told first, then the layer is
                // invalidated so the next Draw uses the new style.
                this.RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason.StylesChanged);
                this.RaiseInvalidated();
            }
        }
        #endregion Default-Style

        #region GetInvalidationArea

        /// <summary>
        /// Handler, der je Gebiet Brush und Pen zum Zeichnen festlegt.
        /// </summary>
        public AreaPaintHandler AreaPaint
        {
            get { return this.m_areaPaint; }
            set
            {
                // The same handler raises no invalidation. Null restores DefaultAreaPaint, so
                // after construction m_areaPaint is never null. Delegate equality compares target
                // and method, so a new DefaultAreaPaint delegate of this instance counts as equal.
                if (this.m_areaPaint == value) return;
                if (value == null)
                    this.m_areaPaint = this.DefaultAreaPaint;
                else
                    this.m_areaPaint = value;
                this.RaiseInvalidated();
            }
        }

        /// <summary>
        /// In this file it is only set and read through DefaultBrush and the XML round trip, where
        /// it is stored under "DefaultBrush".
        /// </summary>
        private Brush m_defBrush;

        /// <summary>
        /// DefaultBrush
        /// </summary>
        public Brush DefaultBrush
        {
            get { return this.m_defBrush; }
            set { this.m_defBrush = value; }
        }

        /// <summary>
        /// DefaultAreaPaint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns>bool</returns>
        public bool DefaultAreaPaint(object sender, AreaPaintEventArgs args)
        {
            // Starts from the aggregate brush of the area key, then lets the style derive the
            // final brush and pen from it. The pen may come back null, and then no outline is
            // drawn for the area. The handler returns true in every case.
            args.Pen = null;
            args.Brush = this.Structure.GetAggregateBrush(args.AreaKey);

            Brush br; Pen pen;
            this.m_defStyle.Prepare(args.StylingContext, 
                                    args.Brush,
                                    out br, out pen);

            args.Pen = pen;
            args.Brush = br;
            return true;
        }

        /// <summary>
        /// Ermittelt ein Rechteck, in dem das Gebiet erneut gezeichnet werden muss,
        /// wenn sich Gebietszuordnungen geändert haben.
        /// </summary>
        /// <returns>RectangleF</returns>
        protected override IEnumerable<RectangleF> GetInvalidationArea(AggregationStructureEvents.AggregatesChangedEventArgs e)
        {
            // Runs the style once on a sample red brush to learn what kind of brush it produces.
            // Only an aggregatable result, which is drawn through the root layer, allows the
            // narrower kernel invalidation. It uses LastStylingContext, which Draw sets on each
            // call.
            Brush br = Brushes.Red;
            Pen pen = null;
            this.m_defStyle.Prepare(this.LastStylingContext, br, out br, out pen);

            var penbr = new _PenBrush(br, pen);

            // Without changed roots, or with a brush drawn directly, the base class computes the
            // area.
            if ((e.ChangedRoots == null) ||
                !RootAreaDrawController.IsAggregatableBrush(penbr))
            {
                return base.GetInvalidationArea(e);
            }
            return GetKernelInvalidationArea(e);
        }

        #endregion GetInvalidationArea

        #region Draw

        /// <summary>
        /// Gibt true zurück, wenn die Brush nach einem AreaPaint mit den Farben des DefaultAreaPaint eingefärbt werden soll.
        /// </summary>
        protected virtual bool PreserveBrushAfterAreaPaint { get { return false; } }

        /// <summary>
        /// Jede Area bekommt eine Brush und einen Pen zugreordnet
        /// </summary>
        protected PenBrushLookup RequestBrushes(DrawArgs drawArgs)
        {
            // The lookup gets one entry per element key, including areas that are not visible.
            // Those keep the Black brush, because the handler is never called for them. The caller
            // owns the lookup and must dispose it, which disposes every _PenBrush.
            PenBrushLookup kari = new PenBrushLookup();

            IGraphics g = drawArgs.Graphics;

            foreach (AggregationAreaElement el in this.Elements)
            {
                object aggrElemKey = el.Key;

                uint aggrElementNummer = (uint)(Structure.KeyToIndexMapper[aggrElemKey]);
                // Normalized placement serves as the area bounds for the visibility test below.
                RectangleF areaBounds = el.ParentPlacement.GetNormalized();

                var evaArgs = new AreaPaintEventArgs(drawArgs.StylingContext,
                                                     aggrElemKey, el.Index,
                                                     areaBounds);
                evaArgs.Brush = Brushes.Black;

                // The paint handler runs only for areas whose bounds are visible, which saves
                // styling work for off screen areas.
                if (g.IsVisibleSafe(evaArgs.AreaBounds))
                    this.AreaPaint(this, evaArgs);

                // Takes the handler's brush and pen before the optional DefaultAreaPaint rerun
                // below overwrites evaArgs.
                var pbRes = new _PenBrush(evaArgs.Brush, evaArgs.Pen);
                kari[aggrElemKey] = pbRes;

                // With a custom handler and a derived class that preserves brushes, the default
                // style's brush is recoloured. The clone takes the handler brush's representative
                // and secondary colours and keeps its own pattern. Example: a handler returns
                // solid blue and the style yields a hatch; the entry becomes that hatch drawn in
                // blue.
                if (PreserveBrushAfterAreaPaint && this.AreaPaint != this.DefaultAreaPaint)
                {
                    this.DefaultAreaPaint(this, evaArgs);

                    // Keeps the handler's brush, because ReplaceBrush replaces pbRes.Brush before
                    // the pen step needs its colour.
                    var brUnmodif = pbRes.Brush;
                    // Eingefärbtes Brush mit Default generieren:
                    if ((evaArgs.Brush != null) && (pbRes.Brush != null))
                    {
                        var brushMod = (Brush)evaArgs.Brush.Clone();
                        brushMod = brushMod.ReplaceColor(pbRes.Brush.GetRepresentativeColor(), true);
                        brushMod = CommonBrush.ReplaceSecondaryColor(brushMod, CommonBrush.GetSecondaryColor(pbRes.Brush), true);
                        pbRes.ReplaceBrush(brushMod);
                    }
                    else
                        pbRes.ReplaceBrush(null);

                    // The default pen takes the handler brush's colour. If either is missing, the
                    // pen is cleared and Draw strokes no outline for this area.
                    if ((evaArgs.Pen != null) && (brUnmodif != null))
                    {
                        var penMod = (Pen)evaArgs.Pen.Clone();
                        penMod.Color = brUnmodif.GetRepresentativeColor();
                        pbRes.ReplacePen(penMod);
                    }
                    else
                        pbRes.ReplacePen(null);
                }
            }

            return kari;
        }
       
        /// <summary>
        /// Resolved from the structure on each access. Null makes Draw fill every area directly.
        /// </summary>
        private IGeographicStructure RootLayer
        {
            get
            {
                return GetRootLayer(this.Structure);
            }
        }

        /// <summary>
        /// Liefert die Texturbrush, mit der eine Zuordnungssperrung gezeichnet wird.
        /// </summary>
        internal static Brush GetReferenceLockBrush(IDrawingFactory fact)
        {
            // A 24 by 24 bitmap is cleared to transparent. Two 6 by 6 ellipses, at (1,1) and
            // (13,13), are excluded from the clip. The rest is then filled dark gray, which gives
            // a gray texture with two transparent dots per tile.
            if (s_referenceLockBrush == null)
            {
                int size = 24;
                IBitmap bmp = fact.CreateBitmap(size, size);
                IGraphics g = fact.CreateGraphics(bmp);
                g.Clear(Color.Transparent);
                IGraphicsPath gp = fact.CreateGraphicsPath();
                gp.AddEllipse(new RectangleF(1, 1, size / 4, size / 4));
                gp.AddEllipse(new RectangleF(size / 2 + 1, size / 2 + 1, size / 4, size / 4));
                // The exclusion must come before the second Clear, or the dots would be painted
                // gray too.
                g.ExcludeClip(fact.CreateRegion(gp));
                g.Clear(Color.DarkGray);
                ((IDisposable)g).Dispose();
                s_referenceLockBrush = new TextureBrush(bmp);
            }
            return s_referenceLockBrush;
        }

        /// <summary>
        /// Liefert den Rand, um den das Clip-Rechteck beim Zeichnen vergrößert wird.
        /// </summary>
        private float GetRectClipInflate(Drawing2D.Matrix m)
        {
            // The base margin is 5 device units. A hatch style with a border adds the border width
            // scaled by the matrix. Example: border 2 at matrix scale 3 gives 2*3+5 = 11.
            var style = this.DefaultStyle as FillTypeOnlyStyle;
            if ((style == null) || (style.BorderWidth == 0f) || (style.Style != FillTypeOnlyStyle.Styles.Hatch))
                return 5f;
            return m.TransformSize(style.BorderWidth) + 5f;
        }

        /// <summary>
        /// Zeichnet die Gebiete des Layers
        /// </summary>
        public override void Draw(DrawArgs drawArgs)
        {
            // Stored before any early return, so GetInvalidationArea uses the latest context even
            // when nothing is drawn.
            this.LastStylingContext = drawArgs.StylingContext;
            if (this.Structure == null)
                return;
            if (!StyleExtension.IsVisible(this.m_defStyle))
                return;
            if (!this.IsVisibleScaleDependent(drawArgs.StylingContext, this.m_defStyle))
                return;

            // The brushes are created before the mask and the clip, so every exit path, the early
            // return included, must dispose them.
            PenBrushLookup brushes = RequestBrushes(drawArgs);
            ApplyMask(drawArgs);
            IFilter filter = this.ElementFilter;
            IGraphics g = drawArgs.Graphics;
            // Saving the outer state lets the clip from ClipNextLayersOpaquePaintedArea, and any
            // masking clip, be undone in the finally block.
            Drawing2D.GraphicsState gstateOuter = g.Save();
            ClipNextLayersOpaquePaintedArea(drawArgs);
            // When the next layer's opaque areas cover the whole clip, nothing is drawn, and mask
            // and brushes are released at once.
            if (g.ClipBounds.IsEmpty)
            {
                g.Restore(gstateOuter);
                RemoveMask(drawArgs);
                brushes.Dispose();
                return;
            }

            try
            {
                // The inner state restores transform and smoothing after the fill pass, before the
                // root layer pass and the outlines.
                Drawing2D.GraphicsState gstateInner = g.Save();
                Drawing2D.Matrix mtx = g.Transform;
                if (TransformShapesBeforePaint)
                    g.ResetTransform();
                g.SmoothingMode = Drawing2D.SmoothingMode.None;

                // Wenige Gebiete im Verhältnis zum Grundlayer werden direkt gezeichnet
                bool bDrawDirect = (this.RootLayer == null) 
                    || (this.Elements.Count < this.RootLayer.Elements.Count / 10);
                // When areas may overlap, a root area in several areas is filled through the root
                // layer with a hatch of all their colours, so direct drawing is switched off.
                bDrawDirect &= !this.OverlappingAreasPossible;

                // rcDraw is the visible part of the placement, inflated by 1.5 times its size on
                // each side, so 100 wide becomes 400. rcClip is the same rectangle widened only by
                // the margin. When shapes stay untransformed, the margin is converted to world
                // units: 11 device units at x scale 2 give 5.5.
                RectangleF rcDraw = this.ParentPlacement;
                if (TransformShapesBeforePaint)
                    rcDraw = this.ParentPlacement.TransformRect(mtx);
                if (!g.ClipBounds.IsEmpty)
                    rcDraw.Intersect(g.ClipBounds);
                RectangleF rcClip = rcDraw;
                rcDraw.Inflate(1.5f * rcDraw.Width, 1.5f * rcDraw.Height);
                float fInflate = GetRectClipInflate(mtx);
                if (!TransformShapesBeforePaint)
                    fInflate /= mtx.Elements[0];
                rcClip.Inflate(fInflate, fInflate);

                // Flächen füllen
                foreach (KeyValuePair<object, _PenBrush> kvp in brushes)
                {
                    object aggrKey = kvp.Key;
                    _PenBrush penbr = kvp.Value;
                    // Entries without a brush have nothing to fill; their pens are still used in
                    // the outline pass.
                    if ((penbr == null) || (penbr.Brush == null))
                        continue;

                    // A fully transparent solid brush whose pen is missing or also transparent
                    // would paint nothing, so the area is skipped.
                    var sbr = penbr.Brush as SolidBrush;
                    if ((sbr != null) && (sbr.Color.A == 0)
                        && ((penbr.Pen == null) || (penbr.Pen.Color.A == 0)))
                        continue;

                    // bDrawDirect is true when there is no root layer, or when this layer has
                    // fewer elements than a tenth of the root's: 50 areas against 1000 root areas
                    // gives 50 < 100. Possible overlaps force the root pass. Aggregatable brushes
                    // are then left to DrawRootAreas.
                    if (RootAreaDrawController.IsAggregatableBrush(penbr) && !bDrawDirect)
                        continue;
                    // The element filter, when set, limits drawing to the keys it contains.
                    if ((filter != null) && !filter.Contains(aggrKey))
                        continue;

                    PolyPolygonF pp = this.GetAreaShape(aggrKey);
                    if ((pp == null) || pp.IsEmpty)
                        continue;
                    if (TransformShapesBeforePaint)
                        pp = pp.Transform(mtx);
                    if (!g.IsVisibleSafe(pp.BoundingBox))
                        continue;

                    // The intersection equals the box only when the shape lies fully inside
                    // rcDraw. Shapes reaching past it are cut to rcClip, which keeps huge polygons
                    // small near the view.
                    if (RectangleF.Intersect(pp.BoundingBox, rcDraw) != pp.BoundingBox)
                    {
                        pp = PolyPolygonF.Intersection(pp, rcClip);
                        if ((pp == null) || pp.IsEmpty)
                            continue;
                    }

                    using (IGraphicsPath gp = pp.GetPath(g.DrawingFactory))
                    {
                        // The brush is prepared for the shape's bounding box inside a using scope,
                        // and the fill uses the prepared brush.
                        using (var pibr = new PrepareBrushInplaceScope(penbr.Brush))
                        {
                            pibr.PrepareForDrawing(g, pp.BoundingBox);
                            g.FillPath(pibr.Brush, gp);
                        }
                    }
                }
                g.Restore(gstateInner);

                // Aggregierbare Gebiete über den Grundlayer zeichnen
                if (!bDrawDirect)
                {
                    // The controller gets the lookup and this layer. DrawRootAreas then makes the
                    // root layer call bad.OnDraw for each root area.
                    var bad = new _BaseAreaDraw();
                    bad.brushes = brushes;
                    bad.parent = this;
                    bad.SetMultiBrushProperties();
                    DrawRootAreas(drawArgs, bad);
                }

                // Umrisse zeichnen
                foreach (KeyValuePair<object, _PenBrush> kvp in brushes)
                {
                    // Outlines come after both fill passes so neighbouring fills cannot cover
                    // them.
                    object aggrKey = kvp.Key;
                    _PenBrush penbr = kvp.Value;
                    // Entries without a pen, or with a fully transparent pen, draw no outline.
                    if ((penbr == null) || (penbr.Pen == null) || (penbr.Pen.Color.A == 0))
                        continue;
                    if ((filter != null) && !filter.Contains(aggrKey))
                        continue;

                    Pen pen = penbr.Pen;
                    PolyPolygonF pp = this.GetAreaShape(aggrKey);
                    if ((pp == null) || pp.IsEmpty || !g.IsVisibleSafe(pp.BoundingBox))
                        continue;

                    if (RectangleF.Intersect(pp.BoundingBox, rcDraw) != pp.BoundingBox)
                    {
                        // The clip for pens is widened by the pen width. The artificial edge made
                        // by the cut then lies outside the visible area and is not stroked into
                        // view.
                        RectangleF rcPenClip = rcClip;
                        rcPenClip.Inflate(pen.Width, pen.Width);
                        pp = PolyPolygonF.Intersection(pp, rcPenClip);
                        if ((pp == null) || pp.IsEmpty)
                            continue;
                    }

                    using (IGraphicsPath gp = pp.GetPath(g.DrawingFactory))
                        g.DrawPath(pen, gp);
                }
            }
            finally
            {
                // The outer restore also undoes the inner clip and the mask clip. RemoveMask then
                // pairs with ApplyMask.
                if (gstateOuter != null)
                    g.Restore(gstateOuter);
                RemoveMask(drawArgs);
            }

            brushes.Dispose();
        }

        /// <summary>
        /// Zeichnet die Gebiete über den projizierten Grundlayer mit dem angegebenen Zeichen-Controller.
        /// </summary>
        protected virtual void DrawRootAreas(DrawArgs drawArgs, _BaseAreaDraw bad)
        {
            // The root layer draws with its own pipeline, but its AreaPaint is swapped for the
            // controller. The finally block gives it back its handler even when Draw throws.
            var rootLayer = GetProjectedRootLayer() as ILogicalAreaLayer;
            if (rootLayer == null)
                return;

            AreaPaintHandler oldAreaPaint = rootLayer.AreaPaint;
            try
            {
                rootLayer.AreaPaint = bad.OnDraw;
                ((ILogicalLayer)rootLayer).Draw(drawArgs);
            }
            finally
            {
                rootLayer.AreaPaint = oldAreaPaint;
            }
        }

        #region static Drawing-Methoden

        ///<summary>
        ///Liefert die Kontur, die gezeichnet werden soll, als Path.
        ///Die shapes müssen noch nach ihrer vollen Aggregierbarkeit gefiltert werden, sonst drohen Artefakte!
        ///</summary>
        ///<returns>
        ///Kontur als Path
        ///</returns>
        private static IGraphicsPath _GetKonturAsPath(
            ILogicalLayer ll,
            Projection.Projection proj,
            List<ILayerElement> elements, 
            IGraphics g, 
            Drawing2D.FillMode fm)
        {
            // Below 100 elements, or without a mask provider, each shape is projected, cut by
            // ClipWithClipBounds and added to one path. Otherwise a single mask for all the keys
            // is used. The path is created with the given fill mode.
            IMaskProvider mp = ll as IMaskProvider;
            IGraphicsPath m_kontur = g.DrawingFactory.CreateGraphicsPath(fm);
            // Maskenzugriff nur, wenn die Mächtigkeit genügend groß ist.
            if ((mp == null) || (elements.Count < 100))
            {
                foreach (ILayerElement lel in elements)
                {
                    using (PolyPolygonF pp = lel.Shape)     // Doppelt kann es hier nicht sein
                    {
                        PolyPolygonF ppBuilding = ClipWithClipBounds(pp.Project(proj), g, 3);
                        if (ppBuilding.IsEmpty) continue;
                        IGraphicsPath m_buildingkontur = ppBuilding.GetPath(g.DrawingFactory);
                        if (m_buildingkontur.PointCount > 0)
                            m_kontur.AddPath(m_buildingkontur, false);
                    }
                }
            }
            else
            {
                // One mask built from all the element keys replaces the per element paths.
                IMask mask = mp.GetMask(from lel in elements select lel.Key);
                if ((mask != null) && (mask.Mask != null))
                {
                    PolyPolygonF ppMask = ClipWithClipBounds(mask.Mask.Project(proj), g, 3);
                    if (!ppMask.IsEmpty)
                    {
                        IGraphicsPath m_konturErlaubt = ppMask.GetPath(g.DrawingFactory);
                        if (m_konturErlaubt.PointCount > 0)
                            m_kontur.AddPath(m_konturErlaubt, false);
                    }
                }
            }

            return m_kontur;
        }

        /// <summary>
        /// Key selector used as a method group in _ClipKontur's Select.
        /// </summary>
        private static object __GetKey(ILayerElement lel)
        {
            return lel.Key;
        }

        /// <summary>
        /// Clip g mit der Kontur, die folgt
        /// </summary>
        private static void _ClipKontur(IGraphics g, ILogicalLayer ll, Projection.Projection proj, 
                                        List<ILayerElement> elements, _ClipKonturModes ckm)
        {
            // Two modes. EnumerationIsVisible empties the clip, adds each shape by union and
            // finally intersects with the old clip. EnumerationIsHidden excludes each shape from
            // the current clip.
            IMaskProvider mp = ll as IMaskProvider;
            // Fallback auf Enumeration der Elemente bzw. abgeleitet von denen
            IRegion clipBefore = g.Clip;
            // The bounds are taken before the clip may be emptied, then widened by 3 device units.
            // Dividing by the matrix scales turns these into world units: 3 at scale 2 gives 1.5.
            RectangleF bounds = g.ClipBounds;

            // Clipping wird schon vorher gemacht, um evtl. zu verhindern, dass zu viel projiziert werden muss im Result
            if ((bounds.Width > 0) && (bounds.Height > 0))
                bounds.Inflate(3 / g.Transform.Elements[0], 3 / g.Transform.Elements[3]);

            if (ckm == _ClipKonturModes.EnumerationIsVisible)
                g.SetClip(Rectangle.Empty, BriveVik.Drawing.Drawing2D.CombineMode.Replace);

            // Point layers with a mask provider always use the mask. Example: 40 area elements are
            // clipped one by one, while 40 point elements go through the mask.
            if ((mp == null) 
                || ((elements.Count < 100) && !(ll is ILogicalPointLayer)))
            {
                foreach (ILayerElement lel in elements)
                {
                    // Elements whose placement misses the bounds are skipped before the costly
                    // projection.
                    if (!bounds.IsEmpty)
                        if (!lel.ParentPlacement.IntersectsWith(bounds))
                            continue;

                    PolyPolygonF pp = lel.Shape.Project(proj);
                    if (!bounds.IsEmpty)
                        pp = PolyPolygonF.Intersection(pp, bounds);
                    if (!pp.IsEmpty)
                    {
                        if (ckm == _ClipKonturModes.EnumerationIsVisible)
                            g.SetClip(pp.GetPath(g.DrawingFactory), Drawing2D.CombineMode.Union);
                        else
                            g.SetClip(pp.GetPath(g.DrawingFactory), Drawing2D.CombineMode.Exclude);
                    }
                }
            }
            else
            {
                // One combined mask of all keys is projected and cut to the bounds, then used as a
                // single clip path.
                IMask mask = mp.GetMask(elements.Select(__GetKey));
                if ((mask != null) && (mask.Mask != null))
                {
                    PolyPolygonF pp = mask.Mask.Project(proj);
                    if (!bounds.IsEmpty)
                        pp = PolyPolygonF.Intersection(pp, bounds);
                    if (!pp.IsEmpty)
                    {
                        IGraphicsPath m_konturErlaubt = pp.GetPath(g.DrawingFactory);
                        if (m_konturErlaubt.PointCount > 0)
                        {
                            if (ckm == _ClipKonturModes.EnumerationIsVisible)
                                g.SetClip(m_konturErlaubt, Drawing2D.CombineMode.Union);
                            else
                                g.SetClip(m_konturErlaubt, Drawing2D.CombineMode.Exclude);
                        }
                    }
                }
            }
            // The union began from an empty clip, so intersecting with the previous clip keeps the
            // result inside the area that was clipped before.
            if ((ckm == _ClipKonturModes.EnumerationIsVisible)
                && (clipBefore != null))
            {
                g.IntersectClip(clipBefore);
            }
        }

        /// <summary>
        /// The mask of this layer is taken from the root layer of its structure.
        /// </summary>
        IMask IInvariantMaskProvider.GetMask()
        {
            return GetInvariantMask(this.Structure.RootLayer as ILogicalLayer, ProjectionSettings);
        }

        bool IInvariantMaskProvider.CanGetMaskEfficient()
        {
            // The efficiency answer is a fixed true, whatever the root layer provides.
            return true; // Hängt von getMask ab;
        }

        /// <summary>
        /// Nested aggregation area layers pass the request down their root layers. The first other
        /// layer is projected to the given reference and asked for its invariant mask. Null results
        /// when that layer offers none.
        /// </summary>
        private static IMask GetInvariantMask(IGeographicStructure layer, 
                                              SpatialReference projSettings)
        {
            var aal = layer as AggregationAreaLayer;
            if (aal != null)
                return ((IInvariantMaskProvider)aal).GetMask();

            layer = GetProjectedLayer(layer, projSettings);

            var imp = (layer as IInvariantMaskProvider);
            IMask res = (imp == null) ? null : imp.GetMask();
            return res;
        }

        /// <summary>
        /// Zeichnet alle areas des layers in der Einheitsfarbe br, wenn doDraw für den key den Wert true liefert.
        /// Maskiert muss drawArgs schon sein, wenn es ein Filter geben soll!!!!!!!
        /// </summary>
        private static void DrawAreasFilteredUniform(DrawArgs drawArgs, Brush br, ILogicalLayer layer, SpatialReference htDest, Predicate<object> doDraw)
        {
            // Without a source or destination reference, hpTrans is null and shapes and bounds are
            // used unprojected.
            IGraphics g = drawArgs.Graphics;
            ILayerElements les = layer.Elements;

            SpatialReference htSource = layer.ProjectionSettings;
            var hpTrans = (htSource == null || htDest == null)
                ? null
                : BriveVik.Projection.ProjectionCache.Instance.Get(htSource, htDest);


            // Both lists are sized to the element count, because any element can end up in either
            // one.
            var elements = new List<ILayerElement>((int)les.Count);
            var elementsHidden = new List<ILayerElement>((int)les.Count);
            foreach (ILayerElement lel in layer.Elements)
            {
                var bnds = lel.ParentPlacement;
                if (hpTrans != null)
                    bnds = hpTrans.TransformBounds(bnds);
                // An element counts as hidden when its bounds are off screen or when doDraw
                // rejects its key.
                bool bOut = !g.IsVisibleSafe(bnds);
                if (bOut || !doDraw(lel.Key))
                    elementsHidden.Add(lel);
                else
                    elements.Add(lel);
            }

            // Clp muss vorher sein, sonst hat man evtl. zuviel reingeschnibbelt!
            var clp = g.SaveClip();


            try
            {
                // The clip is built from the smaller set. With 30 drawn and 970 hidden, the 30 are
                // united. With 900 drawn and 100 hidden, the whole layer's mask is clipped and the
                // 100 are cut out. Without an invariant mask, the drawn set is always enumerated.
                IMask mask;
                // Enumeration nehmen, wenn sie weniger Elemente enthält!
                if ((elements.Count <= elementsHidden.Count)
                    || ((mask = GetInvariantMask(layer, htDest)) == null))
                {
                    _ClipKontur(g, layer, hpTrans, elements, _ClipKonturModes.EnumerationIsVisible);
                }
                else
                {
                    // The layer mask is cut to the current clip bounds before it is intersected
                    // with the clip.
                    var pp = mask.Mask.Project(hpTrans);
                    if (!g.ClipBounds.IsEmpty)
                        pp = PolyPolygonF.Intersection(pp, g.ClipBounds);
                    g.SetClip(pp.GetPath(g.DrawingFactory), BriveVik.Drawing.Drawing2D.CombineMode.Intersect);
                    _ClipKontur(g, layer, hpTrans, elementsHidden, _ClipKonturModes.EnumerationIsHidden);
                }

                // After the transform is reset, ClipBounds is in device units, so one
                // FillRectangle covers the whole clip. Transform and clip are restored in reverse
                // order.
                var tfs = g.SaveTransform();
                try
                {
                    g.ResetTransform();

                    using (var pibr = new PrepareBrushInplaceScope(br))
                    {
                        pibr.PrepareForDrawing(g);
                        g.FillRectangle(pibr.Brush, g.ClipBounds);
                    }
                }
                finally
                {
                    g.RestoreTransform(tfs);
                }
            }
            finally
            {
                g.RestoreClip(clp);
            }
        }

        #endregion static Drawing-Methoden

        /// <summary>
        /// Zeichne Zuordnungssperrung des Aggregationslayers
        /// </summary>
        protected void DoDrawZuordnungssperrung(DrawSperrungArgs args)
        {
            // Nur die editierbaren Layer kriegen eine Sperrung gezeichnet
            var wr = this.Structure.Reference as IWritableReference;
            // A missing writable reference, or one that cannot be modified, means nothing is
            // drawn.
            if (wr == null || !wr.CanModifyReference) return;

            IDisposable disposeAtEnd = null;
            // A logical base layer is used as it is. An aggregation structure or point structure
            // base is wrapped in a temporary layer, which is disposed at the end.
            ILogicalLayer layer = this.Structure.BaseLayer as ILogicalLayer;
            if (layer == null && this.Structure.BaseLayer is AggregationStructure)
            {
                var aal = new AggregationAreaLayer();
                aal.Structure = this.Structure.BaseLayer as AggregationStructure;
                layer = aal;
                disposeAtEnd = aal;
            }
            if (layer == null && this.Structure.BaseLayer is Physical.PointStructures.PointStructure)
            {
                var pal = new BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalPointLayer();
                pal.PointStructure = this.Structure.BaseLayer as Physical.PointStructures.PointStructure;
                layer = pal;
                disposeAtEnd = pal;
            }

            if (layer == null)
                return;

            // A brush given in the arguments wins over the shared texture brush.
            var uniform = (args.UniformSperrungBrush != null) ? args.UniformSperrungBrush : GetReferenceLockBrush(args.Graphics.DrawingFactory);
            var proj = this.ProjectionSettings;

            // Base layer elements are filled where _HasLockedUpwardReference is true for their
            // key, projected to this layer's reference.
            DrawAreasFilteredUniform(args, uniform, layer, proj, key => _HasLockedUpwardReference(key));

            if (disposeAtEnd != null)
                disposeAtEnd.Dispose();
        }

        /// <summary>
        /// Zeichne Distriktsperrung des Aggregationslayers
        /// </summary>
        protected void DoDrawDistriktsperrung(DrawSperrungArgs args)
        {
            // Dark gray is the default. An element is drawn when its PropSperrung does not allow
            // everything. The cast throws if an element of the structure is not an
            // AggregationStructureElement.
            var uniform = (args.UniformSperrungBrush != null) ? args.UniformSperrungBrush : BriveVik.Drawing.Brushes.DarkGray;
            var proj = this.ProjectionSettings;

            DrawAreasFilteredUniform(args, uniform, this, proj, 
                                     key => !((AggregationStructureElement)Structure.Elements[key])
                                             .PropSperrung.AllAllowed);
        }

        /// <summary>
        /// Zeichne Zusatzsperrung des Aggregationslayers
        /// </summary>
        protected void DoDrawZusatzsperrung(DrawSperrungArgs args)
        {
            // The fill needs both brush and predicate, and the outline needs both pen and
            // predicate; when all are set, both run.
            if ((args.ZusatzSperrungBrush != null) && (args.HasZusatzSperrung != null))
            {
                var proj = this.ProjectionSettings;

                DrawAreasFilteredUniform(args, args.ZusatzSperrungBrush, this, proj, args.HasZusatzSperrung);
            }

            if ((args.ZusatzSperrungPen != null) && (args.HasZusatzSperrung != null))
            {
                foreach (ILayerElement lel in this.Elements)
                {
                    if (args.HasZusatzSperrung(lel.Key))
                    {
                        using (PolyPolygonF pp = lel.Shape)
                        {
                            // The shape is clipped to the graphics with the pen width as margin
                            // before it is stroked; each intermediate polygon and path is disposed
                            // by its using block.
                            using (PolyPolygonF ppOutline = PolygonClippingOps.ClipPolygon(args.Graphics, pp, args.ZusatzSperrungPen.Width, false))
                            {
                                using (IGraphicsPath gp = ppOutline.GetPath(args.Graphics.DrawingFactory))
                                    PixGraphics.DrawPath(args.Graphics, args.ZusatzSperrungPen, gp);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Zeichne eine Sperrung. Beziehe sich dabei auf die eigenen Eigenschaften, nicht die eines BaseLayers
        /// </summary>
        public virtual void DrawSperrung(DrawSperrungArgs args)
        {
            // The element filter is switched off and the mask applied for the whole call. The
            // finally block undoes both and then the graphics state. The three parts are drawn in
            // a fixed order, so later parts paint over earlier ones.
            Drawing2D.GraphicsState gstate = args.Graphics.Save();
            // Vorerst kein ElementFilter für die Sperrung.
            bool bOldAllow = this.GetAllowElementFilter();
            SetAllowElementFilter(false);
            // Zeichne auch nur innerhalb der Maske
            ApplyMask(args); 
            try
            {
                // Zuordungssperrung von Zuordnungsstrukturen
                if (args.DoDrawPart(DrawSperrungParts.Zuordnungssperrung))
                    DoDrawZuordnungssperrung(args);

                // Distriktsperrung
                if (args.DoDrawPart(DrawSperrungParts.Distriktsperrung))
                    DoDrawDistriktsperrung(args);
                
                // Zusatzsperrung
                if (args.DoDrawPart(DrawSperrungParts.ZusatzSperrung))
                    DoDrawZusatzsperrung(args);
            }
            finally
            {
                RemoveMask(args);
                SetAllowElementFilter(bOldAllow);
                args.Graphics.Restore(gstate);
            }
        }

        #endregion Draw

        #region Helper

        /// <summary>
        /// Beschneide ein polygon an den Bounds des Graphics unter dem Aspekt, dass je nach Region Last für die Berechnung
        /// gespart wird.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="g"></param>
        /// <returns></returns>
        private static PolyPolygonF ClipWithClipBounds(PolyPolygonF p, IGraphics g, float fMuliplyClip)
        {
            // A shape that is not visible becomes empty. Only shapes more than fMuliplyClip times
            // the clip size in one direction are intersected. Example with factor 3 and a 100 by
            // 80 clip: a 350 wide box is cut, a 250 by 200 box is kept.
            if (!g.IsVisibleSafe(p.BoundingBox))
                return PolyPolygonF.Empty;

            if ((p.BoundingBox.Width > fMuliplyClip * g.ClipBounds.Width)
                || (p.BoundingBox.Height > fMuliplyClip * g.ClipBounds.Height))
                return PolyPolygonF.Intersection(p, g.ClipBounds);

            return p;
        }

        #endregion Helper


        #region Darstellung

        /// <summary>
        /// AllowNearbyLayersDrawingOptimization
        /// </summary>
        private bool AllowNearbyLayersDrawingOptimization
        {
            get
            {
                // The optimization switch comes from the compound context interface.
                return ((ICompoundContextAllowDrawingOptimization)this).AllowCompoundContextDrawingOptimization;
            }
        }

        /// <summary>
        /// Schnippele den letzten in nearby gezeichneten Layer mit der Clipregion, die aus dem untersten undurchsichtig gemalten aggregatsgebiet besteht
        /// (Erbgebiet im Normalfall). Nicht dekorative Gebiete, die selber mehr als ihre durchsichtige hatch-Füllung gemalt werden, verhindern das Clipping
        /// Maske und max-draw-scale wird ignoriert!
        /// </summary>
        private void ClipNextLayersOpaquePaintedArea(DrawArgs drawArgs)
        {
            // The nearby list is walked until this layer is found. The first later
            // AggregationAreaLayer that is visible clips the graphics, and the walk stops. Layers
            // before this one never clip.
            if (!this.AllowNearbyLayersDrawingOptimization)
                return;
            if (m_layersNearby == null) return;

            bool bCallingFound = false;
            foreach (ILogicalLayer ll_next in m_layersNearby)
            {
                if (ll_next == this) bCallingFound = true;

                if (ll_next != this)
                {
                    if (bCallingFound)
                    {
                        AggregationAreaLayer alnext = ll_next as AggregationAreaLayer;
                        if ((alnext != null) && SafeIsLayerVisible(alnext))
                        {
                            alnext.ClipOpaquePaintedArea(drawArgs, this);
                            return;
                        }
                    }
                }
            }
        }

        private void ClipOpaquePaintedArea(DrawArgs drawArgs, AggregationAreaLayer alCalling)
        {
            // Clipping only applies when both layers share a root layer and have equal masks;
            // otherwise their areas would not cover the same ground.
            if ((Structure == null) || (!BaseLayerComparer.Instance.Equals(Structure.RootLayer, alCalling.Structure.RootLayer)))
                return;
            if (!object.Equals(this.Mask, alCalling.Mask))
                return;

            PenBrushLookup brushes = RequestBrushes(drawArgs);
            IGraphics g = drawArgs.Graphics;

            // With the default handler and a hatch style, nothing is opaque enough to clip, so the
            // method ends early.
            bool bCanExit = (AreaPaint == DefaultAreaPaint)
                && (DefaultStyle is FillTypeOnlyStyle)
                && (((FillTypeOnlyStyle)DefaultStyle).Style == FillTypeOnlyStyle.Styles.Hatch);
            if (bCanExit)
            {
                brushes.Dispose();
                return;
            }

            // Gibt es mehr nicht dekorative Areas als dekorative, wird auf die dekorativen Gebiete
            // geclippt. Ansonsten werden die nicht dekorativen Gebiete ausgeschlossen.
            var lpwirkliches_aggregat = new List<PolyPolygonF>();
            var lpwDeko = new List<PolyPolygonF>();
            foreach (KeyValuePair<object, _PenBrush> kvp in brushes)
            {
                object aggrKey = kvp.Key;
                _PenBrush penbr = kvp.Value;
                if (penbr != null)
                {
                    PolyPolygonF pp = this.GetAreaShape(aggrKey);
                    if ((pp != null) && !pp.IsEmpty && g.IsVisible(pp.BoundingBox))
                    {
                        // Shapes are sorted by alpha. A representative or secondary colour below
                        // 255 marks a decorative area; fully opaque brushes mark real aggregates.
                        // Only entries with a pen brush and a visible, non empty shape are sorted.
                        if (penbr.Brush.GetRepresentativeColor().A != 255)
                            lpwDeko.Add(pp);
                        else if (CommonBrush.GetSecondaryColor(penbr.Brush).A != 255)
                            lpwDeko.Add(pp);
                        else if (penbr.Brush == null) // gecachet
                        {
                            TraceHelper.Assert(penbr.Pen != null);
                            lpwDeko.Add(pp);
                        }
                        else
                            lpwirkliches_aggregat.Add(pp);
                    }
                }
            }

            // With more opaque than decorative shapes, the clip shrinks to the union of the
            // decorative ones, e.g. 8 opaque and 2 decorative gives a clip of those 2. Otherwise
            // each opaque shape is excluded, e.g. 3 opaque and 5 decorative cut out the 3.
            if (lpwirkliches_aggregat.Count > lpwDeko.Count)
            {
                IRegion regKlein = null;
                foreach (PolyPolygonF ppj in lpwDeko)
                {
                    PolyPolygonF ppjModified = ppj;
                    if (ppjModified != null)
                    {
                        ppjModified = ClipWithClipBounds(ppjModified, g, 3);
                        if (!ppjModified.IsEmpty)
                        {
                            if (regKlein == null)
                                regKlein = g.DrawingFactory.CreateRegion(ppjModified.GetPath(g.DrawingFactory));
                            else
                                regKlein.Union(g.DrawingFactory.CreateRegion(ppjModified.GetPath(g.DrawingFactory)));
                        }
                    }
                }
                // With no decorative shape left, everything under the opaque areas is hidden, so
                // the clip becomes empty.
                if (regKlein == null)
                    g.SetClip(new Rectangle(0, 0, 0, 0), Drawing2D.CombineMode.Replace);
                else
                {
                    regKlein.Intersect(g.ClipBounds);
                    g.SetClip(regKlein, Drawing2D.CombineMode.Intersect);
                }
            }
            else
            {
                foreach (PolyPolygonF ppj in lpwirkliches_aggregat)
                    g.ExcludeClip(g.DrawingFactory.CreateRegion(ppj.GetPath(g.DrawingFactory)));
            }

            brushes.Dispose();
        }

        #endregion Darstellung

        #region ISelectionAreaPainter

        /// <summary>
        /// Gibt an, ob dieser Layer die DrawSelection-Methode
        /// zum Zeichnen eines Auswahlbereiches verwendet.
        /// Bei false zeichnet der Layer die Auswahl selbst.
        /// </summary>
        /// <value></value>
        bool ISelectionAreaPainter.UseDrawSelection 
        { 
            // Selection is drawn through DrawSelection rather than by the caller.
            get { return true; }
        }

        /// <summary>
        /// Allgemeine MethodenStub zum Zeichnen der Auswahl
        /// </summary>
        public virtual void DrawSelection(DrawSelectionArgs e)
        {
            // Selected keys are filled with the default selection brush inside the mask.
            // RemoveMask runs in finally so the mask is never left applied.
            var sref = ProjectionSettings;
            ApplyMask(e); 
            try
            {
                DrawAreasFilteredUniform(e, BriveVik.Maps.Layout.Styles.Special.DefaultSelectionStyle.DefaultBrush, this, sref,
                                         key => m_selection.Contains(key));
            }
            finally
            {
                RemoveMask(e);
            }
        }
        #endregion ISelectionAreaPainter

        #region IMaskProvider

        /// <summary>
        /// Liefert die Maske für das angegebene elements im Vergleich zu denen nearbyObjects
        /// </summary>
        /// <param name="enumObjects"></param>
        /// <returns>IMask</returns>
        public IMask GetMask(IEnumerable enumObjects)
        {
            // Delegates to InternalGetMask with the given keys.
            return InternalGetMask(enumObjects);
        }
        #endregion IMaskProvider

        #region Read/Write

        /// <summary>
        /// Liest den Layer
        /// </summary>
        /// <param name="reader"></param>
        /// <exception cref="BriveVik.Common.Exceptions.UnexpectedEofException"/>
        /// <exception cref="BriveVik.Common.Exceptions.ArgumentMissingException"/>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            // DefaultBrush is assigned through a delayed callback, then base elements are read.
            // The style is read last, with the current style as default, and made scale dependent.
            // No change events are raised here.
            LTXmlReaderHelper rdr = new LTXmlReaderHelper(reader);
            rdr.ReadDelayed("DefaultBrush", af => DefaultBrush = af);
            rdr.ReadElements(base.ReadXml);
            this.m_defStyle = (FillTypeOnlyStyle)rdr.Read("Style", this.m_defStyle);
            this.MakeStyleScaleDependent();
        }

        /// <summary>
        /// Schreibt den Layer
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // Writes base data, DefaultBrush and Style in the order ReadXml expects.
            LTXmlWriterHelper wrt = new LTXmlWriterHelper(writer);
            wrt.WriteBaseClass(base.WriteXml);
            wrt.Write("DefaultBrush", DefaultBrush);
            wrt.Write("Style", this.m_defStyle);
        }

        #endregion Read/Write
        #region Distriktüberlappung

        /// <summary>
        /// Schaltet an den Darstellungseigenschaften frei, ob Überlappung erlaubt ist.
        /// </summary>
        private bool GetDistriktueberlappungMoeglich()
        {
            // True when any aggregation structure in this structure and its base layers, searched
            // recursively, has a reference that uses multi assignment.
            if (Structure == null)
                return false;
            bool bResult = StructuralTree.NurAggregatstrukturen(StructuralTree.GetThisAndBaseLayersRecursive(Structure))
                .Where(_ast => _ast.Reference != null && _ast.Reference.UseMultiAssignment)
                .FirstOrDefault() != null;
            return bResult;
        }

        #endregion Distriktüberlappung
        #region Style

        /// <summary>
        /// GetDefaultStyle
        /// </summary>
        /// <returns>BasicStyle</returns>
        protected override IStyle GetDefaultStyle()
        {
            // Before the style is returned, its hatch properties are shown only when districts may
            // overlap.
            AreaLayerStyle als;
            if ((als = (this.DefaultStyle as AreaLayerStyle)) != null)
            {
                als.ShowHatchProperties = GetDistriktueberlappungMoeglich();
            }
            return (this.DefaultStyle);
        }

        /// <summary>
        /// SetDefaultStyle
        /// </summary>
        /// <param name="st"></param>
        protected override void SetDefaultStyle(IStyle st)
        {
            // Unlike the DefaultStyle setter, this accepts any style; one that is not a
            // FillTypeOnlyStyle becomes null. It raises property, style and colour events but no
            // invalidation, and it does not call MakeStyleScaleDependent.
            FillTypeOnlyStyle oldstyle = this.m_defStyle;
            this.m_defStyle = st as FillTypeOnlyStyle;
            this.RaiseComponentPropertyChanged("DefaultStyle", oldstyle, this.DefaultStyle);
            this.RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason.StylesChanged);

            RaiseColoredElementChanged();
        }

        /// <summary>
        /// Liefert false, wenn ein Editieren der Bezirksfüllung keinen Sinn ergibt (d.h. die Bezirksfüllung ist nicht sichtbar)
        /// </summary>
        /// <returns></returns>
        internal bool AllowEditDistrictFill()
        {
            // A missing style counts as Solid and allows editing. InternalA and Invisible forbid
            // it.
            var fillStyle = this.m_defStyle;
            var style = fillStyle == null ? FillTypeOnlyStyle.Styles.Solid : fillStyle.Style;
            if (style == FillTypeOnlyStyle.Styles.InternalA) return false; // gefüllt mit Fremdfarben
            if (style == FillTypeOnlyStyle.Styles.Invisible) return false; // nicht sichtbar!
            return true;
        }
        #endregion Style

        #region IIconProvider

        /// <summary>
        /// Liefert ein QuadratBild als Zeichnung des Gebietes
        /// </summary>
        /// <param name="args"></param>
        /// <returns>Bitmap</returns>
        public Drawing.IImage GetIcon(IconProviderArgs args)
        {
            // A white and gray area icon of the requested size gets the structure's bitmaps drawn
            // on top.
            Drawing.IBitmap lpvw = (Drawing.IBitmap)BriveVik.Maps.Layout.Styles.IconSupport.GetArealIcon(Color.White, Color.Gray, args.Size, false);
            IconHelper.AddStrukturBitmaps(lpvw, Structure);
            return lpvw;
        }
        #endregion IIconProvider

        #region 2D-Transform-Möglichkeit

        /// <summary>
        /// Überschriebene Methode
        /// </summary>
        /// <param name="htFrom"></param>
        /// <param name="htTo"></param>
        /// <param name="scaleX"></param>
        /// <param name="scaleY"></param>
        protected override void OnProjectionChanged(SpatialReference htFrom, SpatialReference htTo, float scaleX, float scaleY)
        {
            // After the base class handles the change, the style is scaled by the same x and y
            // factors, so sizes stored in it follow the new projection.
            base.OnProjectionChanged(htFrom, htTo, scaleX, scaleY);
            if (this.m_defStyle != null)
                ((BasicStyle)(this.m_defStyle)).Scale(scaleX, scaleY);
        }
        #endregion 2D-Transform-Möglichkeit

        #region IPickSupport

        /// <summary>
        /// Modification of base class to check whether the shape is masked out by required mask, if existing.
        /// </summary>
        /// <param name="pickArgs"></param>
        /// <returns>List of keys found</returns>
        protected override ArrayList GetPickedKeys(PickArgs pickArgs)
        {
            // A point outside the mask picks nothing, and the base search is not run.
            if ((Mask != null) && !Mask.Contains(pickArgs.Point))
                return new ArrayList();
            return base.GetPickedKeys(pickArgs);
        }

        #endregion IPickSupport

        #region Neighbour-Iterator

        bool INeighbourIterator.SupportsGetNeighbours 
        { 
            // Wenn es keine Structure gibt, dann ist die Sache ohne Wirkung.
            get { return this.Structure != null; }
        }

        /// <summary>
        /// Neighbours come from a geometric test on the element shapes, not from stored adjacency.
        /// </summary>
        IEnumerable INeighbourIterator.GetNeighbours(object key)
        {
            return this.EnumNeighboursByGeometricTest(key);
        }

        #endregion Neighbour-Iterator
        #region Helper classes

        /// <summary>
        /// Schlüssel-Brush-Paar
        /// </summary>
        protected class PenBrushLookup : Dictionary<object, _PenBrush>, IDisposable
        {
            /// <summary>
            /// Ctor
            /// </summary>
            public PenBrushLookup()
                : base(LTGeneralKeyComparer.Instance)
            {
            }

            /// <summary>
            /// Gibt den Inhalt frei und leert die Tabelle
            /// </summary>
            public void DisposeContent()
            {
                // Each non null pair is disposed before the table is cleared, so a second Dispose
                // finds nothing left to free.
                foreach (_PenBrush pb in Values)
                    if (pb != null) pb.Dispose();
                Clear();
            }

            /// <summary>
            /// Gibt den Inhalt frei
            /// </summary>
            public void Dispose()
            {
                DisposeContent();
            }
        }

        #endregion Helper classes

        #region _BaseAreaDraw-Definition

        /// <summary>
        /// _BaseAreaDraw
        /// </summary>
        protected class _BaseAreaDraw : RootAreaDrawController
        {
            /// <summary>
            /// ParentArealayer
            /// </summary>
            /// <value></value>
            public AggregationAreaLayer ParentArealayer
            {
                // The controller's parent is set by Draw to the layer that created it.
                get { return (AggregationAreaLayer)(this.parent); }
            }

            /// <summary>
            /// Überschriebene abstrakte Methode
            /// </summary>
            /// <param name="aggrKey"></param>
            /// <returns>bool</returns>
            protected override bool IsInElementFilter(object aggrKey)
            {
                // Without an element filter, every key passes.
                return (ParentArealayer.ElementFilter == null)
                    || ParentArealayer.ElementFilter.Contains(aggrKey);
            }

            /// <summary>
            /// GetDefaultStyle
            /// </summary>
            /// <returns>BasicStyle</returns>
            protected override AreaLayerStyle GetDefaultStyle()
            {
                // The controller reads its style from the parent layer on each call, so style
                // changes take effect at once.
                return ParentArealayer.DefaultStyle as AreaLayerStyle;
            }
        }

        #endregion _BaseAreaDraw-Definition

        #region Enums _ClipKonturModes
    
        /// <summary>
        /// EnumerationIsVisible: the listed elements form the clip. EnumerationIsHidden: the listed
        /// elements are cut out of it.
        /// </summary>
        private enum _ClipKonturModes
        {
            EnumerationIsVisible,
            EnumerationIsHidden
        }

        #endregion Enums _ClipKonturModes
    }
    #endregion AggregationAreaLayer
}
