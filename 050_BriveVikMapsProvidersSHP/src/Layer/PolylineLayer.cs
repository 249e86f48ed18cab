/*
 * Draws the line features of a shapefile layer in two phases. First it collects each feature's
 * geometry, style, priority and border-paint decision into a list. Then it sorts that list by
 * descending priority and FID and paints it. Both phases can be interrupted through
 * IInterruptableDraw, and a PolylineLayerBrokenPaintData object handed back to the draw args lets
 * the next InternalDraw call resume at the stored feature or list index. Style lookup and the
 * BorderPaint handler share the layer's styling state, so they run under one lock. The layer also
 * answers hit queries using its widest line style, draws selections, supplies legend entries, and
 * builds masks and combined outlines for groups of keys.
 */
using BriveVik.Common;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Optimization;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Scaling;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SHP.Element;
using BriveVik.Maps.Providers.SHP.Layer.Data;
using BriveVik.Maps.Providers.SHP.Layer.Scripting;
using BriveVik.Maps.Providers.SHP.MacroSupport.ScriptingContexts;
using BriveVik.Maps.Providers.SHP.Masks;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.Masks.RegionFuncs;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.OGRWrapper;
using BriveVik.OGRWrapper.Geometries;
using BriveVik.Projection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using StyleSet = BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Common.Graphics;

namespace BriveVik.Maps.Providers.SHP.Layer
{
    [DefaultResourceClass(typeof (Layer_Resources))]
    [DebuggerDisplay("ToString={ToString()}, Type={GetType()}")]
    public class PolylineLayer : ShpLogicalLayer, ILogicalBorderLayer, ISelectionAreaPainter, IGeographicLegendEntriesProvider, IMaskProvider, IPolylineGroupProvider
    {
        /// <summary>
        /// Number of features handled between QueryContinueDraw calls in both phases. The counter
        /// is tested with "&gt;" before it is incremented, so starting from 0 the first query
        /// happens at the 1002nd feature and then every 1001 features.
        /// </summary>
        private static int QueryContinuePaintInterval = 1000;
        /// <summary>
        /// Backing field of BorderPaint; while it is non-null, GetStyleFor yields no style and
        /// every feature is routed through this handler.
        /// </summary>
        private BorderPaintHandler m_bph;
        /// <summary>
        /// Instance lock, so it only serializes styling of this one layer object, not of other
        /// layers.
        /// </summary>
        private readonly object m_stylingLock = new object();
        /// <summary>
        /// Set by OnLayersNearbyChanged to a nearby PolygonLayer with the same FamilyID, and null
        /// when there is none.
        /// </summary>
        private PolygonLayer m_polygonLayer;
        /// <summary>
        /// Created on the first GetMask call and then reused, so its boundary keeps the placement
        /// and line width in effect at that moment.
        /// </summary>
        private LinesVoronoiMaskProvider m_maskProvider;

        public PolylineLayer()
            : this(InitializationData.Empty)
        {
        }

        public PolylineLayer(InitializationData initializationData)
            : base(initializationData)
        {
            // Caption suffix and singular entity name are taken from the layer resources.
            LayerCaptionPostfix = Layer_Resources.Linien;
            m_bezeichnungSingular = Layer_Resources.Linie;
        }

        static PolylineLayer()
        {
            // Register the custom TypeDescriptionProvider used to create LtPropertySpec instances.
            LtPropertySpecTypeDescriptionProvider.Register(typeof (PolylineLayer));
        }
	
        public override void Dispose()
        {
            // Subscribers are dropped before base disposal so no legend-change notification
            // reaches them afterwards.
            LegendEntriesChanged = null;
            base.Dispose();
        }

        protected override StyleSet.StyleTypes GetSupportedStyleTypes()
        {
            // Only linear styles apply to this layer; GetMaxLineWidth and GetStyleFor also ignore
            // anything that is not an ILinearStyle.
            return StyleSet.StyleTypes.Linear;
        }

        protected override void OnLayersNearbyChanged()
        {
            // Reset first so the field stays null when no matching layer is found; if several
            // same-family polygon layers are nearby, the loop keeps the last one.
            m_polygonLayer = null;
            base.OnLayersNearbyChanged();
            if (LayersNearby == null)
            {
                return;
            }
            foreach (var layerNearby1 in LayersNearby)
            {
                if (layerNearby1 is PolygonLayer && (layerNearby1.FamilyID == FamilyID))
                {
                    m_polygonLayer = (PolygonLayer) layerNearby1;
                }
            }
        }

        #region ILogicalBorderLayer-Member

        public BorderPaintHandler BorderPaint
        {
            get { return m_bph; }
            set { m_bph = value; }
        }

        public bool SupportsCallbackPaint
        {
            get { return true; }
        }

        #endregion ILogicalBorderLayer-Member

        public override Type ElementType
        {
            get { return typeof (PolylineElement); }
        }

        /// <summary>
        /// The search radius is twice the widest line width in layer coordinates, but never less
        /// than the given tolerance. For example, a widest pen of 3 units gives 6, and with
        /// tolerance 10 the radius is 10. The collection stays empty when nothing lies within that
        /// radius.
        /// </summary>
        protected override FeatureIDCollection QueryFeaturesAt(PointF fpt, IStylingContext displayContext, float tolerance)
        {
            //Bestimmung der maximal zu verwendenden Distanz
            var maxStyleWidth = GetMaxLineWidth(displayContext);
            float doubleStyleWidthFactor = 2;
            var maxQueryDistance = maxStyleWidth*doubleStyleWidthFactor;

            maxQueryDistance = Math.Max(maxQueryDistance, tolerance);
            //Abfrage des nächstliegenden Features
            var matches = new FeatureIDCollection();
            var bestSoFar = m_ogrLayer.GetNearestFeaturesTo(fpt, maxQueryDistance);

            if (bestSoFar != null && !bestSoFar.IsEmpty)
            {
                matches.Add(bestSoFar);
            }
            return matches;
        }

        /// <summary>
        /// Looks up the styles for the current map scale and skips entries that are not linear or
        /// have no pen. Each pen width is converted to layer coordinates and the largest is kept;
        /// the result is 0 when no usable style exists.
        /// </summary>
        private float GetMaxLineWidth(IStylingContext displayContext)
        {
            var maxStyleWidth = 0f;
            var zoom = displayContext.GetMapScale();
            var fetchedStyles = GetStyles(zoom, false);
            foreach (var style in fetchedStyles)
            {
                var blStyle = style as ILinearStyle;
                if (blStyle == null || blStyle.Pen == null)
                {
                    continue;
                }
                var width = ToLayerCoordinates(blStyle.Pen.Width, blStyle.Unit, displayContext);
                maxStyleWidth = Math.Max(maxStyleWidth, width);
            }
            return maxStyleWidth;
        }

        /// <summary>
        /// The line source is widened by the widest style width, and
        /// PolylineLayerMaskSimplification combines it with the layer Mask to obtain the region the
        /// lines cover.
        /// </summary>
        protected override IRegion GetDrawnRegion(IGraphics g, IStylingContext displayContext)
        {
            //länge muss hier immer in layerkoordinaten sein
            var maxStyleWidth = GetMaxLineWidth(displayContext);
            var drawnLinesSource = new ShpDrawnLinesSource(OgrLayer, g, maxStyleWidth);
            var maskSimplificaion = new PolylineLayerMaskSimplification(g, Mask, drawnLinesSource);

            //Masken-Spezial-Berechnung
            var rgnRes = maskSimplificaion.GetDrawnRegion();
            return rgnRes;
        }

        // Gibt true zurück, falls das Zeichnen unterbrochen wurde
        private bool InterruptCollect(IInterruptableDraw interruptable, PolylineLayerBrokenPaintData brokenPaintData, FeatureID fid)
        {
            // Without broken-paint data there is nothing to record progress in, so collection
            // never stops.
            if (brokenPaintData == null)
            {
                return false;
            }
            // When the interval is exceeded the counter restarts at 0 before asking. If drawing
            // may go on, the increment below makes it 1.
            if ((interruptable != null) && (brokenPaintData.InternalFeaturesSinceCallback > QueryContinuePaintInterval))
            {
                brokenPaintData.InternalFeaturesSinceCallback = 0;
                if (!interruptable.QueryContinueDraw())
                {
                    // The FID of the feature that triggered the stop is stored; that feature
                    // itself was not collected.
                    brokenPaintData.BrokenAtFeatureID = fid;
                    brokenPaintData.Interrupted = true;
                    return true;
                }
            }
            brokenPaintData.InternalFeaturesSinceCallback++;
            return false;
        }
        #region PaintonDemand-Procedures
        // Gibt true zurück, falls das Zeichnen unterbrochen wurde
        private bool InterruptPaint(IInterruptableDraw interruptable, PolylineLayerBrokenPaintData brokenPaintData, int index, IGraphics currentGraphics)
        {
            if (brokenPaintData == null)
            {
                return false;
            }
            if ((interruptable != null) && (brokenPaintData.InternalFeaturesSinceCallback > QueryContinuePaintInterval))
            {
                // Pending output is flushed before asking, so everything painted so far is emitted
                // even if the caller stops here.
                if (currentGraphics != null)
                    currentGraphics.Flush();
                brokenPaintData.InternalFeaturesSinceCallback = 0;
                if (!interruptable.QueryContinueDraw())
                {
                    // The paint phase records a list index rather than an FID, because by now the
                    // collected list exists and is sorted.
                    brokenPaintData.FirstIndexToDraw = index;
                    brokenPaintData.Interrupted = true;
                    return true;
                }
            }
            brokenPaintData.InternalFeaturesSinceCallback++;
            return false;
        }

        /// <summary>
        /// Returns the finished list at once when an earlier call already completed collection.
        /// Otherwise it appends to any partial list from an interrupted call and stores the list
        /// back into brokenPaintData. It throws when no broken-paint data is given; InternalDraw
        /// always supplies one.
        /// </summary>
        private IEnumerable<_DrawGeometrySettings> InternalGetGeometriesToDraw(IStylingContext stylingContext,
                                                                                RectangleF drawingBounds,
                                                                                IInterruptableDraw interruptable, PolylineLayerBrokenPaintData brokenPaintData,
                                                                                IDrawingFactory drawingFactory)
        {
            if (brokenPaintData == null)
            {
                throw new InvalidOperationException("Es wurde kein gültiges BrokenPaintData-Objekt gefunden.");
            }

            if (brokenPaintData.GeometriesCollected)
            {
                return brokenPaintData.GeometriesToDraw;
            }

            var firstFeatureId = brokenPaintData.BrokenAtFeatureID;
            var renderScriptingContext = new ShpLogicalLayerScriptingContext(this, stylingContext.GetMapScale());
            // Reusing the stored list keeps the entries collected before an interruption.
            List<_DrawGeometrySettings> geometriesToDraw = brokenPaintData.GeometriesToDraw ?? new List<_DrawGeometrySettings>();
            // When resuming, features are skipped until the stored ID is found. The stored feature
            // itself is then collected, because the interrupted feature was not added before
            // stopping.
            bool active = firstFeatureId == null || firstFeatureId.IsEmpty;

            // In this callback, returning TakeNext together with Finished ends the enumeration.
            // Plain TakeNext moves on to the next feature.
            OgrLayer.ForEachFeatureIn(drawingBounds,
                RequiredFeatureInfos.All,
                _featureInfo =>
                {
                    // The interruption test runs before the using block, so the feature info is
                    // still disposed when the enumeration is ended.
                    var interrupted = InterruptCollect(interruptable, brokenPaintData, _featureInfo.FID);
                    using (_featureInfo)
                    {
                        if (interrupted)
                        {
                            return FeatureOperationResult.TakeNext | FeatureOperationResult.Finished;
                        }

                        if (!active)
                        {
                            active = FeatureID.Equals(_featureInfo.FID, firstFeatureId);
                            if (!active)
                                return FeatureOperationResult.TakeNext;
                        }

                        // Without an index no key can be derived, so the feature is skipped and
                        // not drawn.
                        if (EvolvingIndex == null)
                        {
                            return FeatureOperationResult.TakeNext;
                        }

                        object key = EvolvingIndex.FIDToKey(_featureInfo.FID);
                        Debug.Assert(key != null);

                        var geometry = _featureInfo.CreateGeometry();
                        Debug.Assert(geometry != null);

                        var currentGeometryRepresentation = new _DrawGeometrySettings
                        {
                            FID = _featureInfo.FID,
                            Key = key,
                            Geometry = geometry
                        };

                        // GetStyleFor and BorderPaint share the layer's styling state, so
                        // all windows drawing this layer run this part one at a time.
                        lock (m_stylingLock) // Achtung: Blockt!
                        {
                            // A null style, whether from an active BorderPaint handler or from no
                            // matching style, yields Priority.Default below.
                            currentGeometryRepresentation.Style = GetStyleFor(geometry, _featureInfo, stylingContext, renderScriptingContext);
                            currentGeometryRepresentation.Priority = GetPriority(currentGeometryRepresentation.Style);

                            // Achtung: this.evalState wird von _featureInfo.RecalculateGeometry() manipuliert, das ist aber auch notwendig
                            // Das sollte derzeit nur für das zeitgleiche Zeichnen von zwei Fenstern ggf. Probleme machen
                            currentGeometryRepresentation.UseBorderPaint =
                                (
                                    currentGeometryRepresentation.Style == null &&
                                    BorderPaint != null &&
                                    BorderPaint(this,
                                                // Innerhalb lock, da _featureInfo benutzt wird
                                                new BorderPaintEventArgs(
                                                    stylingContext,
                                                    () => currentGeometryRepresentation.Key?.ToString() ?? EvolvingIndex?.FIDToKey(currentGeometryRepresentation.FID)?.ToString(),
                                                    () => EvolvingIndex?.FIDToIndex(currentGeometryRepresentation.FID) ?? uint.MaxValue,
                                                    drawingFactory))
                                );
                        }

                        // The entry keeps the created geometry until InternalDraw disposes it
                        // after painting.
                        geometriesToDraw.Add(currentGeometryRepresentation);
                        return FeatureOperationResult.TakeNext;
                    }
                });

            // Stored even after an interruption, so a later call continues appending to the same
            // list.
            brokenPaintData.GeometriesToDraw = geometriesToDraw;

            return geometriesToDraw;
        }

        /// <summary>
        /// The first linear style the layer's styling gives for the feature, or null. While a
        /// BorderPaint handler is set, it paints the lines instead of the styles (as AreaPaint
        /// does for areas), so no style is given.
        /// </summary>
        private ILinearStyle GetStyleFor(BriveVik.OGRWrapper.Geometries.Geometry geometry, FeatureInfos featureInfos,
                                         IStylingContext stylingContext, ShpLogicalLayerScriptingContext renderScriptingContext)
        {
            if (BorderPaint != null)
                return null;
            // The feature's properties are written into the shared scripting context right before
            // the styles are evaluated for it, which is why this runs inside the lock.
            renderScriptingContext.SetFeatureProperties(featureInfos);
            return GetStyles(renderScriptingContext).OfType<ILinearStyle>().FirstOrDefault();
        }

        /// <summary>
        /// The style's priority where it has one, otherwise the default priority.
        /// </summary>
        private static Priority GetPriority(ILinearStyle style)
        {
            // Only styles implementing IHasPriority and reporting support give their own priority.
            var hasPriority = style as IHasPriority;
            if (hasPriority != null && hasPriority.SupportsPriority())
            {
                return hasPriority.GetPriority();
            }
            return Priority.Default;
        }

        /// <summary>
        /// One collected feature ready for painting. After it is painted, InternalDraw disposes and
        /// clears Geometry and Style, while FID, Key and Priority stay set.
        /// </summary>
        [DebuggerDisplay("FID={FID}, Priority={Priority}")]
        private class _DrawGeometrySettings : IComparable<_DrawGeometrySettings>
        {
            public FeatureID FID { get; set; }
            public object Key { get; set; }
            public BriveVik.OGRWrapper.Geometries.Geometry Geometry { get; set; }
            public Priority Priority { get; set; }

            public ILinearStyle Style { get; set; }
            public bool UseBorderPaint { get; set; }

            #region IComparable<_DrawGeometrySettings> Member

            /// <summary>
            /// Higher priority sorts first, and ties are ordered by ascending FID. For example,
            /// entries (priority High, FID 7), (Default, 2) and (High, 3) sort as (High, 3), (High,
            /// 7), (Default, 2).
            /// </summary>
            public int CompareTo(_DrawGeometrySettings other)
            {
                // Reverse sort by priority
                var res = -Priority.CompareTo(other.Priority);

                if (res != 0)
                {
                    return res;
                }

                // if(res == 0), sort by FID
                res = FID.CompareTo(other.FID);

                return res;
            }

            #endregion IComparable<_DrawGeometrySettings> Member
        }

        /// <summary>
        /// Nothing is drawn without a style, a pen, a geometry, or when the pen is fully
        /// transparent. The width is converted to layer coordinates and then through
        /// applyTransform, because InternalDraw resets the graphics transform and passes its
        /// transform in explicitly.
        /// </summary>
        private void DrawSettings(_DrawGeometrySettings drawSettings, IGraphics graphics, IStylingContext stylingContext, Matrix applyTransform)
        {
            var style = drawSettings.Style;
            if (style == null)
            {
                return;
            }

            var srcPen = style.Pen;
            if (srcPen == null || srcPen.Color.A == 0 || drawSettings.Geometry == null)
            {
                return;
            }

            var width = ToLayerCoordinates(srcPen.Width, style.Unit, stylingContext);
            if (applyTransform != null)
            {
                width = applyTransform.TransformSize(width);
            }

            // A clone is adjusted so the style's own pen is left unchanged.
            var pen = srcPen.CloneTyped();
            WideLineCapSupport.PreparePenInplace(graphics.DrawingFactory, pen, 2);

            graphics.DrawingFactory.EnsureDisplayableInplace(pen);
            // Setzen des defaults nach evtl in EnsureDisplayableInplace einfliessenden OutputSpezifischen Einstellungen
            if (pen.Width != width)
            {
                pen.Width = width; //am besten mit pooled pens
            }
            if (width > 0)
            {
                // The miter limit is raised to at least half the width. For example, width 10
                // gives a limit of at least 5, while an existing higher limit is kept.
                pen.MiterLimit = Math.Max(width/2f, pen.MiterLimit);
            }
            var drawingOptions = new LtDrawingOptions(
                graphics,
                null, // brush
                pen,
                applyTransform);

            drawSettings.Geometry.Draw(drawingOptions);
            // The cloned pen belongs to this method and is released once the geometry is drawn.
            pen.Dispose();
        }

        /// <summary>
        /// DrawSettings muss nach absteigender Priorität sortiert sein
        /// </summary>
        private static bool IsSorted(List<_DrawGeometrySettings> list)
        {
            // Compares each adjacent pair with CompareTo, so InternalDraw can skip Sort on an
            // already ordered list. Empty and single-entry lists count as sorted.
            for (var i = 1; i < list.Count; i++)
            {
                if (list[i - 1].CompareTo(list[i]) > 0)
                {
                    return false;
                }
            }
            return true;
        }

        // Var für DrawMethod benötigt
        private float m_fCurrScaleTrans = 1;

        /// <summary>
        /// Collects geometries, sorts them and paints them with the original transform applied
        /// explicitly. Either phase may stop early and store its progress for the next call. The
        /// mask, the EvolvingIndex init bracket and the graphics transform are each restored in
        /// finally blocks.
        /// </summary>
        protected override void InternalDraw(DrawArgs dh)
        {
            var zoom = dh.StylingContext.GetMapScale();

            IGraphics graphics = dh.Graphics;

            // When the global switch is on, drawing goes through an OptimizedGraphics wrapper that
            // compares pens and brushes.
            if (AssemblyGlobalProperties.UseGraphicsOptimizationSwitch.Value)
                graphics = new OptimizedGraphics(dh.Graphics,
                    PenComparer.Instance,
                    CommonBrushComparer.InstanceRespectOutputDependentSettings,true); // Maximale optimierung

            TraceHelper.Assert(!graphics.IsOutputSuspended());

            // The layer is skipped when no style applies at this zoom and no BorderPaint handler
            // could draw instead.
            if (!PretestHasSylesAtZoom(zoom, true) && (BorderPaint == null))
        {
            return;
        }

            var interruptable = dh as IInterruptableDraw;
            // Progress stored by an interrupted earlier call is reused. The Interrupted flag is
            // cleared so that it reflects only this call.
            var brokenPaintData = interruptable.GetBrokenPaintData() as PolylineLayerBrokenPaintData ?? new PolylineLayerBrokenPaintData();
            brokenPaintData.Interrupted = false;

            ApplyMask(graphics, dh.StylingContext); /// Entfernung erfolgt am Methodenende

            // EndInit is called in the outer finally block, so the index is closed even after an
            // early return or exception.
            EvolvingIndex.BeginInit();
            try
            {
                var drawingBounds = graphics.ClipBounds;

                // ToList builds a new list, so sorting it leaves the stored list unordered.
                // Because entries order by priority and then FID, the copy sorts the same way on
                // each resumed call, and FirstIndexToDraw still points at the next undrawn entry.
                var geometriesToDraw = InternalGetGeometriesToDraw(dh.StylingContext, drawingBounds, interruptable, brokenPaintData, graphics.DrawingFactory).ToList();
                // Collection stopped early, so the progress is handed back and nothing is painted
                // in this call.
                if (brokenPaintData.Interrupted)
                {
                    interruptable.SetBrokenPaintData(brokenPaintData);
                    return;
                }
                // Later resumed calls then skip collection and go straight to painting.
                brokenPaintData.GeometriesCollected = true;


                if (!IsSorted(geometriesToDraw))
                {
                    geometriesToDraw.Sort();
                }

                m_fCurrScaleTrans = MatrixExtensions.GetScaleAvg(graphics.Transform);

                // The transform is saved, drawing happens in untransformed space with the saved
                // transform passed to DrawSettings, and the finally block restores it.
                var transform = graphics.Transform;
                graphics.ResetTransform();

                // Restarts the count so the paint phase gets a full interval before its first
                // query.
                brokenPaintData.InternalFeaturesSinceCallback = 0;

                try
                {
                    // Starts at 0 on a fresh paint and at the stored index after a paint-phase
                    // interruption.
                    for (var index = brokenPaintData.FirstIndexToDraw; index < geometriesToDraw.Count; index++)
                    {
                        if (InterruptPaint(interruptable, brokenPaintData, index, graphics))
                        {
                            break;
                        }

                        var geometryToDraw = geometriesToDraw[index];
                        if (!geometryToDraw.UseBorderPaint)
                        {
                            DrawSettings(geometryToDraw, graphics, dh.StylingContext, transform);
                        }
                        else
                        {
                            var args = new BorderPaintEventArgs(
                                dh.StylingContext,
                                () => geometryToDraw.Key?.ToString() ?? EvolvingIndex?.FIDToKey(geometryToDraw.FID)?.ToString(),
                                () => EvolvingIndex?.FIDToIndex(geometryToDraw.FID) ?? uint.MaxValue,
                                graphics.DrawingFactory);
                            // The handler is asked again here with the paint-time drawing factory.
                            // Only a positive answer draws, using its pen in layer coordinates.
                            if (BorderPaint(this, args))
                            {
                                // A temporary style wraps the handler's pen with
                                // Units.Coordinates, so DrawSettings takes the width as layer
                                // units.
                                var style = new BasicLinearStyle { Pen = args.Pen, Unit = Units.Coordinates };

                                geometryToDraw.Style = style;
                                DrawSettings(geometryToDraw, graphics, dh.StylingContext, transform);

                                // Cleared before the disposal step below, so the temporary style
                                // holding the handler's pen is not disposed there.
                                geometryToDraw.Style = null;
                            }
                        }
                        // Each painted entry drops its geometry and style, so entries before
                        // FirstIndexToDraw hold neither on a resumed call.
                        geometryToDraw.Geometry?.Dispose();
                        geometryToDraw.Geometry = null;

                        geometryToDraw.Style?.DisposeIfDisposable();
                        geometryToDraw.Style = null;
                    }
                    // Painting stopped early, so FirstIndexToDraw and the flags are handed back
                    // for the next call.
                    if (brokenPaintData.Interrupted)
                    {
                        interruptable.SetBrokenPaintData(brokenPaintData);
                    }
                }
                finally
                {
                    graphics.Transform = transform;
                }
            }
            finally
            {
                RemoveMask(graphics);
                EvolvingIndex.EndInit();
            }
        }

        #endregion PaintonDemand-Procedures

        /// <summary>
        /// Base properties are read first; then UpgradeOldStyleLtStyle handles a "DefStyle"
        /// element.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);
            helper.ReadElements(base.ReadXml);

            UpgradeOldStyleLtStyle(helper, "DefStyle");
        }

        public override void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);

            helper.WriteBaseClass(base.WriteXml);
        }

        public override object Clone()
        {
            return base.Clone();
        }


        /// <summary>
        /// Elements of this layer are PolylineElement instances bound to their feature ID.
        /// </summary>
        protected override ILayerElement CreateElement(FeatureID fid)
        {
            return new PolylineElement(this, fid);
        }

        /// <summary>
        /// Returns null when the key does not resolve to a PolylineElement.
        /// </summary>
        protected override IScriptingContext InternalCreateElementScriptingContext(object key)
        {
            var element = this[key] as PolylineElement;

            if (element != null)
                return new ShpPolylineElementContext(element);
            return null;
        }

        bool ISelectionAreaPainter.UseDrawSelection
        {
            get { return true; }
        }

        /// <summary>
        /// Does nothing without a selection pen or when no style applies at this zoom. The pen
        /// width is mapped through the inverse graphics transform, so the selection line keeps the
        /// BorderStyle width once the transform is applied. Only selected features within the clip
        /// bounds are drawn, inside the layer mask.
        /// </summary>
        public void DrawSelection(DrawSelectionArgs e)
        {
            if (e.BorderStyle == null)
            {
                return;
            }

            var zoom = e.StylingContext.GetMapScale();

            if (!PretestHasSylesAtZoom(zoom, false))
            {
                return;
            }

            var drawingBounds = e.Graphics.ClipBounds;

            var inv = e.Graphics.Transform.Inverted();
            var width = inv.TransformSize(e.BorderStyle.Width);

            // A clone carries the scaled width, and the finally block disposes it.
            var penSelScaled = (Pen) e.BorderStyle.Clone();
            penSelScaled.Width = width;

            ApplyMask(e.Graphics, e.StylingContext); /// Entfernung erfolgt am Methodenende
            try
            {
                OgrLayer.ForEachFeatureIn(drawingBounds,
                    RequiredFeatureInfos.All,
                    _featureInfo =>
                    {
                        if (!GetSelected(_featureInfo.FID))
                            return FeatureOperationResult.TakeNext;

                        using (var geometry = _featureInfo.CreateGeometry())
                        {
                            if (geometry == null)
                            {
                                return FeatureOperationResult.TakeNext;
                            }

                            using (var polypolyLine = geometry.ToPolyPolylineF())
                            {
                                using (var currentPath = polypolyLine.GetPath(e.Graphics.DrawingFactory))
                                {
                                    // z.B. in der Karte hitlighted: Strich wird mit Default (Schwarz, Dicke je nach Kartenmaßstab) gezeichnet 
                                    e.Graphics.DrawPath(penSelScaled, currentPath);
                                }
                            }
                        }
                        return FeatureOperationResult.TakeNext;
                    });
            }
            finally
            {
                // Both the mask and the cloned pen are released even if drawing throws.
                RemoveMask(e.Graphics);
                penSelScaled.Dispose();
            }
        }

        public float GetRealDisplayWidth(IGraphics g, float f)
        {
            return MelraniaCompatiblePenScaling.Scale(g, f);
        }

        #region ILegendEntriesProvider-Member

        /// <summary>
        /// Entries come only from a TemplateStyleGenerator; any other generator gives an empty
        /// sequence. A null typeFilter means no filtering, which GetLegendEntry relies on.
        /// </summary>
        private IEnumerable<IGeographicLegendEntry> InternalGetLegendEntries(LegendEntryType? typeFilter)
        {
            var rule = StyleGenerator as TemplateStyleGenerator;

            if (rule == null)
            {
                return Enumerable.Empty<IGeographicLegendEntry>();
            }

            // Nur eine Darstellungsart ist möglich, anderer Themenbereich!
            var enumerateArgs = new EnumerateLegendEntriesArgs
            {
                LayerName = GetEntityName(EntityNameArgs.Plural),
                RenderScriptingContextProvider = GetRenderScriptingContextProvider(),
                CalculateOutputSize = ToLayerCoordinates,
                TypeFilter = typeFilter
            };

            var result = rule.GetLegendEntries(enumerateArgs);

            return result;
        }

        public IGeographicLegendEntry[] GetLegendEntries(LegendEntryType t)
        {
            return InternalGetLegendEntries(t).ToArray();
        }

        public IGeographicLegendEntry GetLegendEntry(object entryId)
        {
            // Searches every entry and returns the first whose ID equals entryId, or null if none
            // matches.
            return InternalGetLegendEntries(null).Where(_le => Equals(_le.ID, entryId)).FirstOrDefault();
        }

        public event EventHandler LegendEntriesChanged;

        #endregion ILegendEntriesProvider-Member

        protected override void OnEntityNamesChanged()
        {
            base.OnEntityNamesChanged();

            // The legend's LayerName is built from the entity name, so a name change is announced
            // as a legend change.
            if (LegendEntriesChanged != null)
            {
                LegendEntriesChanged(this, EventArgs.Empty);
            }
        }

        #region special ILayer-Methodik

        protected internal PolygonLayer PolygonLayer
        {
            get { return m_polygonLayer; }
        }

        /// <summary>
        /// Collects every outline point of the elements that implement IPolylineBound, takes their
        /// convex hull and scales it by 1.2 about its bounding-box center. For example, a hull with
        /// a 100×50 bounding box becomes 120×60 around the same center. Returns null when no points
        /// were found.
        /// </summary>
        private PolyPolygonF GetBegrenzung(IEnumerable enumObjects)
        {
            //Sammlung der als polygon gespeicherten Landesgrenzen
            var allPoints = new List<PointF>(500);
            foreach (var toHighlight in enumObjects)
            {
                var boundedElement = Elements[toHighlight] as IPolylineBound;
                if (boundedElement == null)
                {
                    continue;
                }
                foreach (var startBoundLineSegment in boundedElement.Outline.Polylines)
                {
                    allPoints.AddRange(startBoundLineSegment.Points);
                }
            }
            if (allPoints.Count == 0)
            {
                return null;
            }

            var groupBoundPolygon = new PolygonF(allPoints.ToArray());
            //Umschreiben der Landesgrenzen [einhüllendes Polygon]
            groupBoundPolygon = groupBoundPolygon.ConvexHull;

            var groupBoundPolyPolygon = new PolyPolygonF(groupBoundPolygon);
            //erzeugung des [dünnen] Landesausschnittes als Polygon.
            float neighBoxRadius = Math.Max(groupBoundPolygon.BoundingBox.Width, groupBoundPolygon.BoundingBox.Height)/2f;
            var neighBoxTransform = new Matrix();
            var center = groupBoundPolygon.BoundingBox.GetCenter();
            neighBoxTransform.ScaleAt(1.2f, 1.2f, center, MatrixOrder.Prepend);

            //verwendung der dünnen Polygonkomponente zur Ausschlußbegrenzung der Abstandsbezogenen Voronoiflächen
            groupBoundPolyPolygon = (PolyPolygonF) groupBoundPolygon.Transform(neighBoxTransform);

            return groupBoundPolyPolygon;
        }

        /// <summary>
        /// Keys are converted with ToString for the ShpMask element list.
        /// </summary>
        private List<string> ToElementList(IEnumerable enumObjects)
        {
            var enumManipulatedToHighlight = (from object _x in enumObjects select _x.ToString()).ToList();
            return enumManipulatedToHighlight;
        }

        /// <summary>
        /// The Voronoi mask for the keys is cut down to the enlarged hull of their outlines when
        /// such a hull exists. The result is wrapped in a ShpMask together with the keys as
        /// strings.
        /// </summary>
        public IMask GetMask(IEnumerable enumObjects)
        {
            if (m_maskProvider == null)
            {
                m_maskProvider = new LinesVoronoiMaskProvider(this);
                m_maskProvider.UseMultiTagCells = true;
                // The provider's boundary is the layer placement grown by the widest line width on
                // every side. For example, a placement from 0 to 100 with width 2 becomes -2 to
                // 102.
                var boundingBox = ParentPlacement;
                var maxStyleWidth = GetMaxLineWidth(GetLastDisplayContext());
                boundingBox.Inflate(maxStyleWidth, maxStyleWidth);
                m_maskProvider.Begrenzung = new PolyPolygonF(boundingBox);
            }

            var currentMask = m_maskProvider.GetMask(enumObjects);

            var groupBoundPolyPolygon = GetBegrenzung(enumObjects);

            if (groupBoundPolyPolygon != null)
            {
                // Zuschnitt der Landesgrenzenvorlage auf Nachbarschaft(interpoliert)
                groupBoundPolyPolygon = groupBoundPolyPolygon & currentMask.Mask;

                // Erzeugen der überarbeiteten Maske
                currentMask = new SimpleMask(groupBoundPolyPolygon, currentMask.ProjectionSettings);
            }

            return new ShpMask(ToElementList(enumObjects), currentMask.Mask, this);
        }

        #endregion special ILayer-Methodik

        /// <summary>
        /// Yields geometries lazily in layer coordinates. Keys without a FID, or whose feature
        /// infos cannot be read, are skipped. Each feature info is disposed as soon as its geometry
        /// is created.
        /// </summary>
        private IEnumerable<BriveVik.OGRWrapper.Geometries.Geometry> GetGeometriesFor(IEnumerable keys)
        {
            if (EvolvingIndex == null)
                yield break;

            foreach (var key in keys)
            {
                var fid = EvolvingIndex.KeyToFID(key);
                if (fid.IsEmpty) continue;

                var fi = OgrLayer.GetFeatureInfos(fid, RequiredFeatureInfos.GeometryInLayerCoordinates);
                if (fi == null)
                {
                    Debug.Assert(false);
                    continue;
                }
                var g = fi.CreateGeometry();
                fi.Dispose();
                Debug.Assert(g != null);
                if (g != null)
                    yield return g;
            }
        }

        /// <summary>
        /// All geometries are materialized, combined into one polyline group and then disposed.
        /// </summary>
        public IPolylineGroup GetOutlineFor(IEnumerable keys)
        {
            var geometries = GetGeometriesFor(keys).ToArray();
            var combined = BriveVik.OGRWrapper.Geometries.Geometry.GetCombinedPolylinesFor(geometries);
            foreach (var item in geometries)
                item.Dispose();
            return new DefaultPolylineGroup(combined);
        }


        /// <summary>
        /// Progress kept between interrupted draws. GeometriesToDraw and BrokenAtFeatureID serve
        /// the collection phase, and FirstIndexToDraw serves the paint phase. GeometriesCollected
        /// tells which phase to resume, and InternalFeaturesSinceCallback counts features toward
        /// the next query.
        /// </summary>
        private class PolylineLayerBrokenPaintData
        {
            public List<_DrawGeometrySettings> GeometriesToDraw { get; set; }
            public bool Interrupted { get; set; }
            public bool GeometriesCollected { get; set; }

            // Geometrien
            public FeatureID BrokenAtFeatureID { get; set; }

            // Zeichnen
            public int InternalFeaturesSinceCallback { get; set; }
            public int FirstIndexToDraw { get; set; }
        }
    }
}
