/*
 * Draws and hit-tests shapefile point features that use punctiform styles, and supplies a
 * Voronoi-based mask for the point set. InternalGetPointsToDraw is the shared pipeline. It gathers
 * the features in an area and gives each the first punctiform style its scripting context yields.
 * It then sorts them by descending priority and FID and thins them with a PointSelector according
 * to each style's minimum distance. InternalDraw, QueryFeaturesAt and QueryFeaturesIn all consume
 * that sequence. InternalDraw also sets LastScale, which the pipeline and GetMask fall back on,
 * and refills m_coveredAreas for GetCoveredAreas. GetMask builds its provider lazily and keeps it
 * until MaskOutbound is set to a different value.
 */
using BriveVik.Common;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Placement;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SHP.Element;
using BriveVik.Maps.Providers.SHP.Internal;
using BriveVik.Maps.Providers.SHP.Layer.Scripting;
using BriveVik.OGRWrapper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Xml;
using static BriveVik.Common.Xml.LTXmlWriterHelper;
using static BriveVik.Common.Xml.LTXmlWriterHelperPolygonExtensions;
using RW = BriveVik.Common.Xml.LTXmlReaderHelper;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using StyleSet = BriveVik.Maps.Layout.Styles.StyleSet;

namespace BriveVik.Maps.Providers.SHP.Layer
{
    /// <summary>
    ///    Layer für Textpunkte und ähnliche Punktdarstellungen.
    /// </summary>
    [DefaultResourceClass(typeof(Layer_Resources))]
    [DebuggerDisplay("ToString={ToString()}, Type={GetType().FullName}")]
    public class PointLayer : ShpLogicalLayer, ILogicalPointLayer, IInfiniteMaskOutbound
    {
        /// <summary>
        /// Cached mask provider built on the first GetMask call; the MaskOutbound setter nulls it
        /// so the next call rebuilds it with the new boundary.
        /// </summary>
        private PointsetVoronoiMaskProvider m_maskProvider;
        /// <summary>
        /// Optional boundary for the mask computation; null makes GetMask fall back to the parent
        /// placement rectangle.
        /// </summary>
        private PolyPolygonF m_maskOutbound;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PointLayer"/> Klasse.
        /// </summary>
        public PointLayer() : this(InitializationData.Empty) { }

        /// <summary>
        /// Maps each feature drawn in the most recent InternalDraw to its symbol square in output
        /// size; cleared at the start of every draw.
        /// </summary>
        private Dictionary<FeatureID, RectangleF> m_coveredAreas = new Dictionary<FeatureID, RectangleF>();

        /// <summary>
        /// Initialize an instance of PointLayer class.
        /// </summary>
        /// <param name="initializationData">Initialization parameter</param>
        public PointLayer(InitializationData initializationData) :
            base(initializationData)
        {
            // Caption postfix and singular label come from the layer resources, so they follow the
            // resource culture.
            LayerCaptionPostfix = Layer_Resources.Punkte;
            m_bezeichnungSingular = Layer_Resources.Punkt;
        }

        static PointLayer()
        {
            // Runs once per type, before first use, so property-grid descriptions for PointLayer
            // are registered before any instance is shown.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(PointLayer));
        }

        #region refinement of BaseMaskable class members

        /// <summary>
        /// Gets the Raster Styles the SHPLogicalLayer supports
        /// </summary>
        /// <returns>Static result of style types</returns>
        /// <see cref="BaseMaskable"/>
        protected override StyleSet.StyleTypes GetSupportedStyleTypes()
        {
            // Restricts the styles offered for this layer to punctiform ones, which matches the
            // IPunctiformStyle filtering done during drawing and picking.
            return StyleSet.StyleTypes.Punctiform;
        }

        /// <summary>
        /// Refines the layer styling capabilities by having <see cref="LayerStylingCapabilities.Postscript"/> activated.
        /// </summary>
        /// <returns>Refinement of the base type, <see cref="Postscript"/> activated</returns>
        protected override StyleSet.LayerStylingCapabilities InternalGetLayerStylingCapabilities()
        {
            var ret = base.InternalGetLayerStylingCapabilities();
            // Keeps every capability of the base class and adds Postscript on top of it.
            ret |= StyleSet.LayerStylingCapabilities.Postscript;
            return ret;
        }
        #endregion

        #region refinement SHP.Layer.ShpLayer class members

        /// <summary>
        /// The element type of the layer. It is a subtype of <see cref="ILayerElement"/>.
        /// </summary>
        /// <see cref="ShpLayer.ElementType"/>
        public override Type ElementType => typeof(PointElement);

        /// <summary>
        /// Queries the layer at a definied point in a <paramref name="tolerance"/>.
        /// </summary>
        /// <param name="fpt">The defined point</param>
        /// <param name="stylingContext">The current styling context to get the point size in output resolution</param>
        /// <param name="tolerance">Measures the tolerance of the query</param>
        /// <returns>The found point element</returns>
        protected override FeatureIDCollection QueryFeaturesAt(PointF fpt, IStylingContext stylingContext, float tolerance)
        {
            // The search square is twice the tolerance wide without a styling context; otherwise
            // it is the widest symbol at the current scale. For example, tolerance 3 and no
            // context gives a 6 by 6 square around fpt.
            var a = stylingContext == null ? tolerance * 2 : GetMaximumWidth(stylingContext);
            var areaOfInterest = RectangleF.CreateCenteredOn(fpt, a, a);

            // Skipped points only appear here when DebugShowSkippedTexts is on, and they are
            // filtered out so they can never be picked.
            var pointsToDraw = InternalGetPointsToDraw(stylingContext, areaOfInterest).Where(_pt => !_pt.IsSkippedPoint).ToList();
            var found = new FeatureIDCollection();
            foreach (var drawPointSettings in pointsToDraw)
            {
                // Without a styling context, symbol sizes cannot be converted, so a hit is a plain
                // distance test between the centroid and fpt, at most tolerance.
                if (stylingContext == null)
                {
                    if (drawPointSettings.Centroid.DistanceTo(fpt) <= tolerance) { found.Add(drawPointSettings.FID); }
                    continue;
                }

                if (drawPointSettings.Style == null) { continue; }

                // The hit square is the symbol size in output units plus the tolerance on both
                // sides. For example, size 10 and tolerance 2 give a 14 by 14 square, so fpt may
                // be up to 7 off on each axis.
                var w = stylingContext.ToOutputSize(drawPointSettings.Style.Size, drawPointSettings.Style.Unit);
                w += tolerance * 2;
                var exactArea = RectangleF.CreateCenteredOn(drawPointSettings.Centroid, w, w);
                if (exactArea.Contains(fpt) == false) { continue; }
                found.Add(drawPointSettings.FID);
            }
            return found;
        }

        /// <summary>
        /// Returns every visible, non-skipped point whose feature lies in rt, without testing
        /// symbol extents.
        /// </summary>
        protected override FeatureIDCollection QueryFeaturesIn(RectangleF rt, IStylingContext stylingContext)
        {
            var pointsToDraw = InternalGetPointsToDraw(stylingContext, rt).Where(_pt => !_pt.IsSkippedPoint).ToList();
            var found = new FeatureIDCollection();
            foreach (var renderscriptDrawSettings in pointsToDraw)
            {
                found.Add(renderscriptDrawSettings.FID);
            }
            return found;
        }

        /// <summary>
        /// Returns the largest punctiform style size at the current map scale, in layer
        /// coordinates, or 0 when no punctiform style applies. For example, styles of size 5 and 8
        /// give 8.
        /// </summary>
        private float GetMaximumWidth(IStylingContext displayContext)
        {
            var w = 0f;
            var mapScale = displayContext.GetMapScale();
            var g = GetStyles(mapScale, false).ToList();
            foreach (var s in g)
            {
                var style = s as IPunctiformStyle;
                if (style != null)
                {
                    var size = ToLayerCoordinates(style.Size, style.Unit, displayContext);
                    w = Math.Max(w, size);
                }
            }
            return w;
        }


        #endregion

        #region refinement of SHP.Layer.BaseLogicalLayer class members


        /// <summary>
        /// True as soon as any style active at the current scale requests a positive MinDistance;
        /// only then does the PointSelector need to perform its checks.
        /// </summary>
        protected bool AreVisibilityChecksRequired(IStylingContext displayContext)
        {
            var mapScale = displayContext.GetMapScale();
            var styles = GetStyles(mapScale, false);
            foreach (var style in styles)
            {
                var elementSelectionOptionsProvider = style as IElementSelectionOptionsProvider;
                var elementSelectionOptions = elementSelectionOptionsProvider?.GetElementSelectionOptions();
                if (elementSelectionOptions != null && elementSelectionOptions.MinDistance > 0)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Refines <see cref="BaseLogicalLayer.GetParentPlacement(IStylingContext)"/> to include text appearance.
        /// This placement is used for mask construction
        /// (e.g. voronoi cells triangulation) and should be used for mask drawing.
        /// </summary>
        /// <param name="displayContext">The Context for rendering the parent placement</param>
        /// <returns>The complete parent rectangle</returns>
        protected override RectangleF GetParentPlacement(IStylingContext displayContext)
        {
            // Widens the base placement by the largest symbol, so that masks cover the symbols and
            // not only their centroids.
            var parentPlacement = base.GetParentPlacement(displayContext);
            if (displayContext != null)
            {
                var w = GetMaximumWidth(displayContext);
                // A symbol wider than the placement itself is capped at the placement's larger
                // side. For example, a width of 50 on a 40 by 30 placement inflates by 40.
                if (w > Math.Max(parentPlacement.Width, parentPlacement.Height))
                {
                    TraceHelper.Assert(false, "Viel zu groß eingestellte Punkte: Aufschlag wird ignoriert");
                    w = Math.Max(parentPlacement.Width, parentPlacement.Height);
                }
                parentPlacement.Inflate(w, w);
            }
            return parentPlacement;
        }
        #endregion


        /// <summary>
        /// The DebugShowSkippedTexts property is offered in the property grid only while
        /// GlobalConfig.DebugFeatures is set, through the Condition below.
        /// </summary>
        private bool ShowDebugShowSkippedTexts => GlobalConfig.DebugFeatures;

        [LTPropertyAttribute("DebugShowSkippedTexts", Condition = nameof(ShowDebugShowSkippedTexts))]
        public bool DebugShowSkippedTexts { get; set; }

        #region internal helper
        /// <summary>
        /// Per-feature draw record produced by InternalGetPointsToDraw; IsSkippedPoint is set when
        /// the selector rejects the point.
        /// </summary>
        [DebuggerDisplay("FID={FID}, Priority={Priority}")]
        private class _DrawPointSettings : IComparable<_DrawPointSettings>
        {
            public FeatureID FID { get; set; }

            public PointF Centroid { get; set; }

            public Priority Priority { get; set; }

            public IPunctiformStyle Style { get; set; }

            public bool IsSkippedPoint { get; set; }

            public int CompareTo(_DrawPointSettings other)
            {
                // The priority comparison is negated so that higher priority sorts first. Ties
                // fall back to ascending FID, which gives a stable, repeatable order; for example,
                // equal priorities with FIDs 7 and 3 put 3 first.
                var result = -Priority.CompareTo(other.Priority);
                if (result != 0) { return result; }

                result = FID.CompareTo(other.FID);
                return result;
            }
        }

        /// <summary>
        /// Liefert eine nach Priorität geordnete Liste von PointElements bestimmt für die zu zeichnen, die auch in stylingContext.VisibleRect liegen.
        /// </summary>
        private IEnumerable<_DrawPointSettings> InternalGetPointsToDraw(IStylingContext stylingContext, RectangleF visibleArea)
        {
            // The method is an iterator, so nothing below runs until the caller enumerates the
            // result; both callers materialise it at once with ToList.
            var me = this;
            var pointsToDraw = new List<_DrawPointSettings>();

            // With no styling context, the scale from the last draw is used to pick
            // scale-dependent styles.
            var renderScriptingContext = new ShpLogicalLayerScriptingContext(me, stylingContext?.GetMapScale() ?? LastScale);
            me.OgrLayer.ForEachFeatureIn(visibleArea, RequiredFeatureInfos.All,
                                         featureInfos =>
                                         {
                                             // Each feature's infos and geometry are disposed
                                             // after the callback, so only the FID, style,
                                             // priority and centroid are copied out.
                                             using (featureInfos)
                                             using (var geometry = featureInfos.CreateGeometry())
                                             {
                                                 renderScriptingContext.SetFeatureProperties(featureInfos);
                                                 // Features with no punctiform style at this scale
                                                 // are dropped, not drawn with a default.
                                                 var style = me.GetStyles(renderScriptingContext).OfType<IPunctiformStyle>().FirstOrDefault();
                                                 if (style == null)
                                                 {
                                                     return FeatureOperationResult.TakeNext;
                                                 }
                                                 var centroid = GeometryHelper.GetRepresentativePoint(geometry);
                                                 var hasPriority = style as IHasPriority;

                                                 pointsToDraw.Add(new _DrawPointSettings
                                                                  {
                                                                      FID = featureInfos.FID,
                                                                      Style = style,
                                                                      Priority = hasPriority != null && hasPriority.SupportsPriority() ? hasPriority.GetPriority() : Priority.Default,
                                                                      Centroid = centroid
                                                                  });

                                                 return FeatureOperationResult.TakeNext;
                                             }
                                         });
            // Sorting before selection lets higher-priority points claim their space first, so
            // lower-priority neighbours are the ones thinned out.
            pointsToDraw.Sort();

            // Distance checks are enabled only with a styling context and at least one style that
            // has MinDistance > 0.
            var pointSelector = new PointSelector(stylingContext != null && AreVisibilityChecksRequired(stylingContext));

            foreach (var pointToDraw in pointsToDraw)
            {
                // Only styles providing selection options can be thinned; points with any other
                // style always pass and are still recorded in the selector.
                if (pointToDraw.Style is IElementSelectionOptionsProvider selOptionProvider)
                {
                    var options = selOptionProvider.GetElementSelectionOptions();
                    // Without a styling context the minimum distance is 0; otherwise the style's
                    // MinDistance is converted from the style unit to layer coordinates.
                    var minDistance = stylingContext == null ? 0 : me.ToLayerCoordinates(options?.MinDistance ?? 0, pointToDraw.Style.Unit, stylingContext);
                    if (!pointSelector.ShowPoint(pointToDraw.Centroid, minDistance))
                    {
                        pointToDraw.IsSkippedPoint = true;
                        // Rejected points are dropped unless the debug option asks for them to be
                        // yielded and marked.
                        if (!DebugShowSkippedTexts)
                        {
                            continue;
                        }
                    }
                }
                // Skipped points are not recorded in the selector, so they never block later
                // points.
                if (!pointToDraw.IsSkippedPoint)
                {
                    pointSelector.AddPoint(pointToDraw.Centroid);
                }
                yield return pointToDraw;
            }
        }

        protected override void InternalDraw(DrawArgs e)
        {
            var g = e.Graphics;
            // Stores the scale for later calls that have no styling context, such as queries and
            // GetMask, before the early return below.
            LastScale = e.StylingContext.GetMapScale();
            if (!PretestHasSylesAtZoom(LastScale, true))
            {
                return;
            }


            bool area = g.Clip.IsEmpty(g);
            var visibleArea = g.ClipBounds;

            var maximumWidth = GetMaximumWidth(e.StylingContext);
            var mirroring = new Mirroring();
            var checkArea = visibleArea;
            // The fetch area is widened by the largest symbol, so that a point just outside the
            // clip whose symbol reaches into it is still drawn.
            checkArea.Inflate(maximumWidth, maximumWidth);

            // Clearing here means the covered areas describe only this draw, not features from
            // earlier views.
            m_coveredAreas.Clear();
            var pointsToDraw = InternalGetPointsToDraw(e.StylingContext, checkArea).ToList();
            // Drawing happens inside a mirror about the parent placement centre; EndMirror in the
            // finally block restores the graphics even if a symbol throws.
            mirroring.BeginMirror(g, ParentPlacement.GetCenter());
            try
            {
                foreach (var pointToDraw in pointsToDraw)
                {
                    // The stored centroid is unmirrored, so it is passed through the mirror matrix
                    // before drawing.
                    var actualDrawPoint = pointToDraw.Centroid.TransformPoint(mirroring.MirrorMatrix);
                    if (pointToDraw.IsSkippedPoint)
                    {
                        TraceHelper.Assert(DebugShowSkippedTexts);
                        var tst = g.Transform.TransformPoint(actualDrawPoint);
                        // In debug mode, skipped points get a large red filled marker under their
                        // symbol so that thinning can be seen.
                        g.FillEllipse(Brushes.Red, RectangleF.CreateCenteredOn(actualDrawPoint, 10000, 10000));
                    }
                    DrawSymbolWithStyleCore(g, e.StylingContext, pointToDraw.Style, actualDrawPoint, null, StringAlignment.Center,
                                            StringAlignment.Center, this);
                    // The covered area uses the unmirrored centroid and the style size in output
                    // units.
                    m_coveredAreas[pointToDraw.FID] = GetCoveredArea(pointToDraw.Style, pointToDraw.Centroid, e.StylingContext);


                }
            }
            finally
            {
                mirroring.EndMirror(g);
            }

        }


        private static RectangleF GetCoveredArea(IPunctiformStyle style, PointF point, IStylingContext stylingContext)
        {
            var size = stylingContext.ToOutputSize(style.Size, style.Unit);
            var rv = RectangleF.CreateCenteredOn(point, size, size);
            return rv;
        }

        #region internal members

        /// <summary>
        /// Shared symbol drawing: it asks the style for a renderer and hands it a
        /// PunctiformStyleDrawArgs with the point, context, optional size override, alignment and
        /// service provider.
        /// </summary>
        internal static void DrawSymbolWithStyleCore(IGraphics g, IStylingContext displayContext, IPunctiformStyle style, PointF point,
                                                     SizeF? overrideOutputSize, StringAlignment horizontalAlignment,
                                                     StringAlignment verticalAlignment, IServiceProvider serviceProvider)
        {
            var renderer = style.CreateRenderer();
            if (renderer == null)
            {
                TraceHelper.Assert(false, "Nicht unterstützter Style-Typ in Verwendung");
                return;
            }

            // The assertion only recommends a service provider that supplies a
            // BitmapReplacementCache; drawing goes ahead without one.
            TraceHelper.Assert(serviceProvider?.GetService<BitmapReplacementCache>() != null, "Empfehlung: serviceProvider sollte BitmapReplacementCache liefern!");
            var scriptingContext = new PunctiformStyleDrawArgs(g, point);
            scriptingContext.StylingContext = displayContext;
            scriptingContext.OverrideOutputSize = overrideOutputSize;
            scriptingContext.HorizontalAlignment = horizontalAlignment;
            scriptingContext.VerticalAlignment = verticalAlignment;
            scriptingContext.ServiceProvider = serviceProvider;
            renderer.DrawSymbol(scriptingContext);

        }

        /// <summary>
        /// Draws a selected point's symbol outline with a transparent fill, using the selection
        /// border style. It returns silently when the element, its point, its feature infos or a
        /// matching style is missing.
        /// </summary>
        internal void DrawSingleBoundary(DrawSelectionArgs e, PointElement lel)
        {
            if (lel == null || lel.RepresentativePoint.IsEmpty || e?.BorderStyle == null)
            {
                return;
            }
            var fi = lel.FeatureInfos;
            if (fi == null)
            {
                return;
            }

            // Only the first style for the feature is used, and it must be punctiform and yield a
            // renderer.
            var s = GetStyles(e.StylingContext, fi).FirstOrDefault();
            if (s == null) { return; }

            var symbol = s as IPunctiformStyle;
            var renderer = symbol?.CreateRenderer();
            if(renderer == null)
            { 
                Trace.Assert(false, "Der verwendete Style unterstützt nicht die Darstellung mit geänderten Grafik-Parametern.");
                return;
            }

            Mirroring mirroring = new Mirroring();
            // Applies the same mirroring as InternalDraw so that the outline lands on the drawn
            // symbol.
            mirroring.BeginMirror(e.Graphics, ParentPlacement.GetCenter());

            var representativePointLayer = lel.RepresentativePoint.TransformPoint(mirroring.MirrorMatrix);

            var renderData = new PunctiformStyleDrawArgs(e.Graphics, representativePointLayer)
            {
                FillColor = Color.Transparent,
                Outline = e.BorderStyle,
                ServiceProvider = this,
                StylingContext = e.StylingContext
            };
            var center = representativePointLayer.TransformPoint(renderData.Graphics.Transform);


            try
            {
                renderer.DrawSymbol(renderData);
            }
            finally
            {
                mirroring.EndMirror(e.Graphics);
            }

        }

        /// <summary>
        /// Hit-tests a point against each current punctiform style's symbol box centred on the
        /// element's representative point.
        /// </summary>
        internal bool IsPickedScaled(PointElement lel, PointF pt, IStylingContext stylingContext)
        {

            var styles = lel.GetCurrentStyles().OfType<IPunctiformStyle>();
            foreach (var horizAdd in styles)
            {

                // überlappen der Zeichenfläche des Symbols?
                var multipleScaleItems = 1f;
                if (horizAdd is BasicPunctiformStyle p)
                {
                    // Image-based styles widen the box by the image's width-to-height ratio; other
                    // styles use a square.
                    multipleScaleItems = p.TransparentImage?.GetRationWidthPerHeight() ?? 1;
                }
                var ys = stylingContext.ToOutputSize(horizAdd.Size, horizAdd.Unit);
                var boundedBy = new SizeF(ys * multipleScaleItems, ys);
                var rep = lel.RepresentativePoint;
                // Uses strict comparisons, so a point exactly on the edge is a miss. For example,
                // size 20 and ratio 1.5 give a 30 by 20 box, which hits when |dx| < 15 and |dy| <
                // 10.
                var res = Math.Abs(pt.X - rep.X) < boundedBy.Width / 2 && Math.Abs(pt.Y - rep.Y) < boundedBy.Height / 2;
                if (res) { return true; }
            }


            return false;
        }


        #endregion
        #endregion

        #region XML Serialization
        public override void ReadXml(XmlReader reader)
        {
            var xContext = new LTXmlReaderHelper(reader);
            // The MaskOutbound handler is registered before the elements are read; it assigns
            // through the property, so the setter's zero-area check and reset also apply when
            // loading.
            xContext.AddReadPolygonHandler("MaskOutbound", poly => { MaskOutbound = poly; });
            DebugShowSkippedTexts = xContext.GetAttribute("DebugShowSkippedTexts", false);
            xContext.ReadElements(base.ReadXml);

            // Runs after the base data is loaded, converting an old "DefStyle" entry into the
            // current style form.
            UpgradeOldStyleLtStyle(xContext, "DefStyle");
        }

        public override void WriteXml(XmlWriter writer)
        {
            var xContext = new LTXmlWriterHelper(writer);
            if(DebugShowSkippedTexts)
            {
                // The attribute is written only when true, which matches the false default used by
                // ReadXml.
                xContext.WriteAttributeString("DebugShowSkippedTexts", DebugShowSkippedTexts);
            }
            xContext.WriteBaseClass(base.WriteXml);
            xContext.WritePolygon("MaskOutbound", MaskOutbound);
        }

        #endregion

        #region ICloneable
        public override object Clone()
        {
            return base.Clone();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets a point element by its feature id (FID).
        /// </summary>
        /// <param name="fid">The feature id</param>
        protected override ILayerElement CreateElement(FeatureID fid)
        {
            // Elements are created lazily per FID and keep a reference to this layer.
            return new PointElement(this, fid);
        }
        #endregion

        #region Implementation of IMaskProvider
        /// <summary>
        /// Builds the Voronoi mask provider on first use and then reuses it for every enumObjects
        /// passed in.
        /// </summary>
        public IMask GetMask(System.Collections.IEnumerable enumObjects)
        {
            if (m_maskProvider == null)
            {

                m_maskProvider = new PointsetVoronoiMaskProvider(this);

                var rect = ParentPlacement;

                // Unless LastScale is 1, the fallback rectangle is widened by the largest symbol
                // from the last display context.
                if (LastScale != 1)
                {
                    var w = GetMaximumWidth(GetLastDisplayContext());
                    rect.Inflate(w, w);
                }

                // An explicit MaskOutbound takes precedence over the computed rectangle.
                if (m_maskOutbound == null)
                {
                    m_maskProvider.Begrenzung = new PolyPolygonF(rect);
                }
                else
                {
                    m_maskProvider.Begrenzung = m_maskOutbound;
                }
            }

            return m_maskProvider.GetMask(enumObjects);
        }
        #endregion
        #region Implementation of IInfiniteMaskable

        /// <summary>
        /// Gets or sets the outbound geography of the mask computation.
        /// </summary>
        /// <value>
        /// The mask outbound.
        /// </value>
        /// <exception cref="System.ArgumentException">Die Begrenzung darf nicht leer sein!</exception>
        public PolyPolygonF MaskOutbound
        {
            get
            {
                return m_maskOutbound;
            }
            set
            {
                // Assigning an equal value is ignored, so no provider reset or change notification
                // happens.
                if (Equals(m_maskOutbound, value)) { return; }
                // Null is accepted and means "use the placement rectangle"; a polygon with zero
                // area throws.
                if (value != null && value.Area == 0)
                {
                    throw new ArgumentException($"Die Begrenzung darf nicht leer sein!");
                }

                m_maskOutbound = value;
                // Drops the cached provider so that GetMask rebuilds it with the new boundary.
                m_maskProvider = null;

                //Notified Parent about modification
                RaisePhysicalMapChanged();
            }
        }
        #endregion

        /// <summary>
        /// Returns the same dictionary instance that InternalDraw clears and refills, so its
        /// contents change with every draw.
        /// </summary>
        internal IDictionary<FeatureID, RectangleF> GetCoveredAreas()
        {
            return m_coveredAreas;
        }
    }
}
