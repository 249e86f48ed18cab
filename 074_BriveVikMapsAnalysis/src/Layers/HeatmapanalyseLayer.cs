/*
 * Draws a heatmap for an attached analysis as a raster layer and exposes that analysis's point
 * objects as virtual children, element infos and a result list. Setting Analysis moves the change
 * subscription to the new analysis and hands the analysis to the sync object and the virtual child
 * manager. A change event with a pending dynamic classification only invalidates the layout, and
 * OnPerformLayout then forces the update. While painting, internalBeginDrawContent saves the clip,
 * sets the provider's coordinates-per-cm factor and narrows the clip to the area layers' masks.
 * internalDrawContent passes DPI and print state to the provider, and internalEndDrawContent
 * restores the saved clip. Hit testing, element locations and outlines all size each point's
 * circle from image args built from the intended and the current viewport.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Clipping;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Maps.Analysis.Layers.Internal;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.ElementInfo;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using IGeographicRasterImageProvider = BriveVik.WindowlessComponents.Special.Predefined.Raster.IGeographicRasterImageProvider;
using PhysicalKeyHelper = BriveVik.Maps.Analysis.Layers.Internal.PhysicalKeyHelper;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Layers
{
    /// <summary>
    /// Child serialization is suppressed for this layer; WriteXml below stores only MaxChildsAt
    /// before handing over to the base class.
    /// </summary>
    [PreventSerializeChilds]
    public class HeatmapanalyseLayer
        : BriveVik.WindowlessComponents.Special.Predefined.Raster.RasterLayer
        , IAnalysisLayer
        , IReadyState
        , IPerformanceMonitorSource
        , IIconProvider
        , IVirtualChildProvidingLayer
        , ILTHasVirtualChilds
        , IElementInfoProvider
        , IGenericAnalysisLayerElementHost
        , IListSource
        , IResetable
        , IPhysicalKey
    {
        /// <summary>
        /// Linked to this layer in Init and given the current analysis in the Analysis setter;
        /// disposed in Dispose.
        /// </summary>
        private AnalyseLayerSync m_sync;
        /// <summary>
        /// Replaced by a cached same-to-same projection each time GetImageCornersToOutputProjection
        /// runs with a GeographicArea present.
        /// </summary>
        private Projection.Projection m_projIdentity = new Projection.Projection();

        /// <summary>
        /// Clip saved in internalBeginDrawContent and restored and cleared in
        /// internalEndDrawContent, so these two calls must stay paired for each paint.
        /// </summary>
        private IGraphicsStateEx m_currentClip;

        private Analysis m_analysis;
        /// <summary>
        /// Maps point-analysis object indices and keys to virtual children; its Punktanalyse is set
        /// whenever Analysis is assigned.
        /// </summary>
        private readonly GenericVirtualChildManager m_vChildMgr = new GenericVirtualChildManager();
        /// <summary>
        /// Watches this layer's Analysis property and calls RaiseReadyStateChanged when readiness
        /// changes.
        /// </summary>
        private ReadyStateWatcher m_readyStateWatcher;
        /// <summary>
        /// Created lazily by ElementInfos.
        /// </summary>
        private ElementInfoCollection _ElementInfos;

        public HeatmapanalyseLayer()
        {
            // The provider is created before Init; the HeatmapanalyseRasterProvider property casts
            // ImageProvider back to this type and throws if another provider is assigned later.
            this.ImageProvider = CreateProvider();
            Init();
        }

        private void Init()
        {
            m_sync = new AnalyseLayerSync();
            m_sync.AnalyseLayer = this;

            // Readiness depends on the Analysis property of this layer, registered right after the
            // watcher is created.
            m_readyStateWatcher = new ReadyStateWatcher(this, RaiseReadyStateChanged);
            m_readyStateWatcher.AddProperty(this, nameof(Analysis));
            m_vChildMgr.Layer = this;
            TooltipRequested += AnalysisGeographicLayer_TooltipRequested;
            // With 0, GetChildsAt returns no hits until a positive value is set, for example by
            // ReadXml.
            MaxChildsAt = 0;

            // Command that calls Reset and ignores whether the reset succeeded.
            Commands.Add(new GeneralCommand(nameof(HeatmapanalyseLayer) + ".ResetAll",
                SymbolAnalysisLayer_Resources.OriginalzustandWiederherstellen,
                true,
                (s, a) => { Reset(); }));
        }

        public override void Dispose()
        {
            // Unsubscribes from the analysis first so its Changed event no longer reaches this
            // layer, then disposes the sync object and the base.
            DetachAnalysis();
            m_sync.Dispose();
            base.Dispose();
        }

        #region Analyse 
        
        protected IGeographicRasterImageProvider CreateProvider()
        {
            return new HeatmapanalyseRasterProvider(this);
        }

        public IHeatmapanalyse HeatmapAnalyse
        {
            get
            {
                // Null when no analysis is set or the analysis does not implement IHeatmapanalyse.
                return m_analysis as IHeatmapanalyse;
            }
        }

        #endregion

        #region Zeichnen, Papierformat, Clip

        protected override int InternalGetZOrderBlock()
        {
            return 1100;
        }

        /// <summary>
        /// Starts from the layer's location bounds, intersects them with the paint's physical world
        /// bounds, and clips the result to the projection's world. In ClipAtAreaLayers mode it also
        /// intersects with the area's intended viewport.
        /// </summary>
        protected override IGeoBounds CalcCoveredArea(PaintArgs e)
        {
            RectangleF coveredRect = Location.Bounds;
            var worldToPhys = e.Graphics.Transform.Inverted();
            coveredRect.Intersect(e.GetWorldPhysicalBounds().Bounds);

            if (GeographicArea != null
                && GeographicArea.ProjectionSettings != null)
            {
                coveredRect = GeographicArea.ProjectionSettings.ClipToWorld(coveredRect);

                if (HeatmapanalyseImplementation
                    is null == false
                    && HeatmapanalyseImplementation.ClipMode == HeatmapanalyseImplementation.ClipModes.ClipAtAreaLayers)
                {
                    // Nicht Außerhalb (zu große Punktanalysen) gegenüber dem den Layern (entspricht Papierformat) zeichnen.
                    coveredRect.Intersect(GeographicArea.DefaultIntendedViewport.Bounds);
                }
            }

            // The result uses the projection of GeographicArea, or no projection when there is no
            // GeographicArea.
            return new GeoBoundsWithCache(coveredRect, GeographicArea?.ProjectionSettings);
        }

        /// <summary>
        /// Returns a projection whose source and target are the same, so image corners are used as
        /// they are in output coordinates. Falls back to WGS84 lat/lon on both sides when the area
        /// has no projection settings, and to the base behaviour when there is no area.
        /// </summary>
        protected override Projection.Projection GetImageCornersToOutputProjection()
        {
            if (GeographicArea == null)
            {
                return base.GetImageCornersToOutputProjection();
            }

            if (GeographicArea.ProjectionSettings == null)
            {
                m_projIdentity = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, SpatialReference.LatLonWGS84);
            }
            else
            {
                m_projIdentity = ProjectionCache.Instance.Get(GeographicArea.ProjectionSettings, GeographicArea.ProjectionSettings);
            }

            return m_projIdentity;
        }

        /// <summary>
        /// Lets code in the same assembly reach the protected override.
        /// </summary>
        internal Projection.Projection IntlGetImageCornersToOutputProjection()
        {
            return GetImageCornersToOutputProjection();
        }

        /// <summary>
        /// Returning false tells the base class not to dispose the images after painting.
        /// </summary>
        protected override bool DisposeImagesAfterPaint()
        {
            return false;
        }

        /// <summary>
        /// Also releases the temporary objects of the attached analysis, recursing through it.
        /// </summary>
        public override void CheckReleaseTemporaryObjects()
        {
            base.CheckReleaseTemporaryObjects();
            AnalysisExtensions.ReleaseTemporaryObjectsCheckRecursion(Analysis);
        }

        /// <summary>
        /// Falls back to ClipModes.Default when the analysis has no HeatmapanalyseImplementation.
        /// </summary>
        private HeatmapanalyseImplementation.ClipModes ClipMode
        {
            get
            {
                if (this.HeatmapanalyseImplementation
                    is null == false)
                {
                    return HeatmapanalyseImplementation.ClipMode;
                }
                else
                {
                    return HeatmapanalyseImplementation.ClipModes.Default;
                }
            }
        }

        /// <summary>
        /// Unions the masks of the geographic layers found in the area whose logical layer provides
        /// an invariant mask, each trimmed to the current clip bounds. It then intersects the
        /// graphics clip with that union. NoClip mode, a missing area, or finding no mask leaves
        /// the clip unchanged; every mode other than NoClip clips here.
        /// </summary>
        private void PerformClip(PaintArgs e)
        {
            if (ClipMode == HeatmapanalyseImplementation.ClipModes.NoClip
                || GeographicArea is null)
            {
                return;
            }

            // Captured before any change so every mask is trimmed against the clip that was in
            // effect when painting began.
            RectangleF oldBounds = e.Graphics.ClipBounds;
            IRegion clipRegion = null;

            foreach (GeographicLayer layer
                in LTComponentHelper.FindByType<GeographicLayer>(GeographicArea, false))
            {
                IInvariantMaskProvider maskAnbieter = layer.LogicalLayer as IInvariantMaskProvider;
                if (maskAnbieter != null)
                {
                    IMask m = maskAnbieter.GetMask();
                    PolyPolygonF g;
                    if (m is not null
                        && (g = m.Mask) is not null)
                    {
                        // Clippfläche auf Zeichenfläche verkleinern.
                        g &= oldBounds;
                        IGraphicsPath p = g.GetPath(e.Graphics.DrawingFactory);
                        if (clipRegion == null)
                        {
                            // The first mask creates the region, and its path is disposed right
                            // away.
                            clipRegion = e.Graphics.DrawingFactory.CreateRegion(p);
                            (p as IDisposable)?.Dispose();
                        }
                        else
                        {
                            // The path stays undisposed: a region may keep the path it was
                            // combined with.
                            clipRegion.Union(p);
                        }
                    }
                }
            }
            if (clipRegion != null)
            {
                // The region is disposed after the intersection. The narrowed clip stays in effect
                // until internalEndDrawContent restores the saved clip.
                ClippingOps.IntersectClip(e.Graphics, clipRegion, true);
                clipRegion.Dispose();
            }
        }

        protected override bool ShouldPerformPaintPartial()
        {
            return true;
        }

        /// <summary>
        /// Defaults to true, so children are never painted unless a subclass overrides this.
        /// </summary>
        protected virtual bool SkipChildPaint()
        {
            return true;
        }

        protected override void internalDrawChilds(PaintArgs paintArgs)
        {
            if (SkipChildPaint() == false)
            {
                base.internalDrawChilds(paintArgs);
            }
        }

        protected override void internalBeginDrawContent(PaintArgs e)
        {
            base.internalBeginDrawContent(e);
            // Starts a timing action that internalEndDrawContent ends with the same message.
            if (PerformanceMonitor is object)
            {
                PerformanceMonitor.BeginAction(GetPerformanceMonitorMessage(PerformanceMonitor.UseAnonymousCaptions));
            }

            // MeasurementScale is cm per coordinate, so its inverse is coordinates per cm, further
            // divided by the paint's correction. Example: 0.5 cm per coordinate and correction 1
            // give f = 2 coordinates per cm.
            float f = 1f / MeasurementScale;
            f /= e.MeasurementScaleKorrektur;
            HeatmapanalyseRasterProvider.CurrentFactorCoordinatesPerCm = f;
            // The clip is saved before PerformClip changes it, so the end of drawing can put it
            // back.
            m_currentClip = GraphicsStateHelper.SaveClip(e.Graphics);
            this.PerformClip(e);
        }

        protected override void internalEndDrawContent(PaintArgs e)
        {
            if (m_currentClip != null)
            {
                GraphicsStateHelper.RestoreClip(e.Graphics, m_currentClip);
            }
            m_currentClip = null;
            if (PerformanceMonitor is object)
            {
                PerformanceMonitor.EndAction(GetPerformanceMonitorMessage(PerformanceMonitor.UseAnonymousCaptions));
            }
            base.internalEndDrawContent(e);
        }

        protected override void internalDrawContent(PaintArgs e)
        {
            // DPI data is passed on only when the provider is a HeatmapanalyseRasterProvider.
            var r = ImageProvider as HeatmapanalyseRasterProvider;
            if (r is not null)
            {
                var xDpi = e.Graphics.DpiXSpecified;
                var yDpi = e.Graphics.DpiYSpecified;

                // The coordinates-per-inch value below divides pixels-per-inch by
                // pixels-per-coordinate, which only holds in pixel page units.
                TraceHelper.Assert(e.Graphics.PageUnit == GraphicsUnit.Pixel, "Hier ist PageUnit=Pixel erforderlich, sonst klappt die Umrechnung nicht.");

                // Divides DPI by the transform's first matrix element, its horizontal scale when
                // there is no rotation or shear. Example: 96 dpi and 2 pixels per coordinate give
                // 48 coordinates per inch.
                r.CoordinatesPerInch = xDpi / e.Graphics.Transform.Elements[0];
                r.CurrentDpi = new SizeF(xDpi, yDpi);
                r.IsPrinting = e.DrawAction == DrawAction.Print;

                // Called after CoordinatesPerInch, CurrentDpi and IsPrinting are set, so the
                // provider sees all three together.
                r.InformChangedDpi();
            }
            base.internalDrawContent(e);
        }

        #endregion

        #region GetAt

        protected override bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// A value of 0 or less disables GetChildsAt; more hits than this value make GetChildsAt
        /// return nothing.
        /// </summary>
        public int MaxChildsAt { get; set; }

        private IGeoBounds GetViewportGeoBounds()
        {
            return GetViewportGeoBounds(this.FindTypedParent<GeographicArea>());
        }

        /// <summary>
        /// Without an area, returns a unit rectangle with no projection so callers still get
        /// bounds.
        /// </summary>
        internal static IGeoBounds GetViewportGeoBounds(GeographicArea ga)
        {
            if (ga is null)
            {
                return new GeoBounds(new RectangleF(0f, 0f, 1f, 1f), null);
            }
            return new GeoBounds(ga.Viewport.Bounds, ga.ProjectionSettings);
        }

        private IGeoBounds GetIntendedViewportGeoBounds()
        {
            return GetIntendedViewportGeoBounds(this.FindTypedParent<GeographicArea>());
        }

        /// <summary>
        /// Same fallback as GetViewportGeoBounds, but built from the area's intended viewport.
        /// </summary>
        internal static IGeoBounds GetIntendedViewportGeoBounds(GeographicArea ga)
        {
            if (ga is null)
            {
                return new GeoBounds(new RectangleF(0f, 0f, 1f, 1f), null);
            }
            return new GeoBounds(ga.DefaultIntendedViewport.Bounds, ga.ProjectionSettings);
        }

        /// <summary>
        /// Returns nothing when this layer is ignored, the analysis is not a layer-bound point
        /// analysis, or MaxChildsAt is 0 or less. Otherwise each object is a hit when its distance
        /// to the point is at most half the larger side of its circle. Example: a 10 by 6 circle
        /// gives radius 5, so a distance of 4 hits and 6 misses.
        /// </summary>
        public override List<WindowlessComponent> GetChildsAt(HitTestArgs htArgs)
        {
            List<WindowlessComponent> lRet = new List<WindowlessComponent>();
            if (htArgs.IgnoreWindowlessComponent(this))
            {
                return lRet;
            }

            if (this.Analysis is not ILayerBoundPointAnalysis pktA)
            {
                return lRet;
            }

            if (MaxChildsAt <= 0)
            {
                return lRet;
            }

            var m_geoArea = this.FindTypedParent<GeographicArea>();
            // Built the same way as in GetLocation, so hit circles match element outlines.
            var imgArgs = HeatmapanalyseRasterProvider.CreateHeatmapImageArgs(
                GetIntendedViewportGeoBounds(),
                GetViewportGeoBounds());

            // For precise hit tests the circle size is kept independent of the current view.
            if (htArgs.Accuracy == HitTestAccuracy.Precise)
            {
                // Wenn Tooltip, dann immer die gleiche Größe benutzen.
                imgArgs.AlwaysUseCoordinatesPerMeter = true;
            }
            // Checks every object, so the cost grows with the object count.
            for (int i = 0; i < pktA.ObjectCount; i++)
            {
                PointF ptObj = pktA.ObjectPosition(i).ToPoint(ProjectionSettings);
                var bounds = HeatmapanalyseImplementation.GetUmkreisDurchmesserInKoord(ptObj, imgArgs);
                float dist = ptObj.DistanceTo(htArgs.Point);
                if (dist > Math.Max(bounds.Width, bounds.Height) / 2f)
                {
                    continue;
                }
                // An object without a virtual child adds nothing but the search goes on.
                var ch = m_vChildMgr.GetVChild(i);
                if (ch is object)
                {
                    var wc = ch as WindowlessComponent;
                    TraceHelper.Assert(wc is not null);
                    if (wc is object)
                    {
                        lRet.Add(wc);
                    }
                }
                // Example: with MaxChildsAt 3, the fourth hit makes the count 4, which exceeds 3,
                // so the list is cleared and the search ends with no result.
                if (lRet.Count > MaxChildsAt)
                {
                    // Zu viele Punkte an der Maus, es macht keinen Sinn weiter zu suchen.
                    lRet.Clear();
                    break;
                }
            }
            return lRet;
        }

        #endregion

        #region Analyse.Changed, ReadyState

        public Analysis Analysis
        {
            get
            {
                return m_analysis;
            }
            set
            {
                // Must run before the field is replaced, since DetachAnalysis unsubscribes from
                // whatever Analysis currently returns.
                DetachAnalysis();
                m_analysis = value;
                // Subscribes and at once runs the handler with ChangeCategory.All, so a
                // classification update that is already pending schedules a layout.
                AttachAnalysis();

                m_sync.Analyse = m_analysis;
                // Null when the new analysis is not a layer-bound point analysis, which leaves the
                // manager without objects.
                m_vChildMgr.Punktanalyse = m_analysis as ILayerBoundPointAnalysis;
            }
        }

        private void AttachAnalysis()
        {
            if (Analysis != null)
            {
                Analysis.Changed += Analysis_Changed;
                Analysis_Changed(Analysis, new LTComponentChangedEventArgs(ChangeCategory.All));
            }
        }

        private void DetachAnalysis()
        {
            if (Analysis != null)
            {
                Analysis.Changed -= Analysis_Changed;
            }
        }

        public bool Ready
        {
            // False until Init has created the watcher.
            get { return m_readyStateWatcher != null && m_readyStateWatcher.IsReady(); }
        }

        public event EventHandler ReadyStateChanged;

        /// <summary>
        /// Raises the event and then reports a ReadyState change through RaiseChanged.
        /// </summary>
        protected void RaiseReadyStateChanged()
        {
            if (ReadyStateChanged != null)
            {
                ReadyStateChanged(this, EventArgs.Empty);
            }

            RaiseChanged(ChangeCategory.ReadyState);
        }


        #endregion

        #region Spezial im ImplProvider

        private HeatmapanalyseRasterProvider HeatmapanalyseRasterProvider
        {
            get
            {
                return (HeatmapanalyseRasterProvider)ImageProvider;
            }
        }

        /// <summary>
        /// Null when the analysis does not provide an implementation or its implementation is not a
        /// HeatmapanalyseImplementation.
        /// </summary>
        internal HeatmapanalyseImplementation HeatmapanalyseImplementation
        {
            get
            {
                var ika = this.Analysis as IKlassifizierteAnalyseImplementationProvider;
                if (ika is null)
                {
                    return null;
                }
                return ika.AnalysisImplementation
                    as HeatmapanalyseImplementation;
            }
        }

        #endregion

        #region Tooltip (Positionserkennung)

        /// <summary>
        /// Updated on every tooltip request, even when no tooltip is added.
        /// </summary>
        public PointF CurrentTooltipPoint { get; set; }

        public bool HackShowLastTooltip { get; set; }

        /// <summary>
        /// Stores the point, then returns without a tooltip when the analysis provides none,
        /// tooltips are disabled, or another handler already handled the request. Otherwise it asks
        /// the analysis for its text with a null argument and adds it when it is not empty.
        /// </summary>
        private void AnalysisGeographicLayer_TooltipRequested(object sender, TooltipEventArgsF e)
        {
            CurrentTooltipPoint = e.Point;

            ITooltipProvidingAnalysis a = this.Analysis as ITooltipProvidingAnalysis;
            if (a is null || a.TooltipsEnabled is false)
            {
                return;
            }

            if (e.Handled)
            {
                // Im ViewObjectPanel wenn mehrere Reihen übereinander liegen.
                return;
            }

            HackShowLastTooltip = true;
            var tt = a.GetTooltipText(null);
            if (string.IsNullOrEmpty(tt) is false
                && HackShowLastTooltip)
            {
                e.AddTooltip(tt);
            }
        }

        #endregion

        #region PerformanceSource

        /// <summary>
        /// Looks the service up on every access; when it is missing this asserts and returns null,
        /// which is why the draw methods check it first.
        /// </summary>
        public IPerformanceMonitor PerformanceMonitor
        {
            get
            {
                var pm = this.GetService<IPerformanceMonitor>();
                TraceHelper.Assert(pm is object);
                return pm;
            }
        }

        /// <summary>
        /// The anonymous form uses the type name instead of the layer caption.
        /// </summary>
        private string GetPerformanceMonitorMessage(bool anonymous)
        {
            return string.Format("Zeichnen von {0}", anonymous ? GetType().Name : Caption);
        }

        IPerformanceMonitor IPerformanceMonitorSource.GetPerformanceMonitor()
        {
            return this.PerformanceMonitor;
        }

        #endregion

        /// <summary>
        /// Delegates to the analysis when it provides icons; otherwise no icon.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            IIconProvider iipA = this.Analysis as IIconProvider;
            if (iipA is object)
            {
                return iipA.GetIcon(args);
            }
            return null;
        }

        #region IVirtualChildProvidingLayer, m_nullOffs

        public IVirtualChild GetVChild(int index)
        {
            return m_vChildMgr.GetVChild(index);
        }

        /// <summary>
        /// Returns null for keys that KeyToIndex cannot find; that covers every key when the
        /// analysis is not a point analysis.
        /// </summary>
        public IVirtualChild GetVChild(object key)
        {
            if (KeyToIndex(key) < 0)
            {
                return null;
            }
            return m_vChildMgr.GetVChild(key);
        }

        public int VChildCount
        {
            get { return m_vChildMgr.VChildCount; }
        }

        public bool ContainsVChild(object key)
        {
            return m_vChildMgr.ContainsVChild(key);
        }

        public bool IsVChildGenerated(object key)
        {
            return m_vChildMgr.IsVChildGenerated(key);
        }

        public bool HasVirtualChilds
        {
            get { return m_vChildMgr.HasVirtualChilds; }
        }
        #endregion

        #region IElementInfoProvider

        public ElementInfoCollection ElementInfos
        {
            get
            {
                if (_ElementInfos is null)
                {
                    _ElementInfos = new ElementInfoCollection(new HeatmapAnalysisElementInfoStub(this));
                }
                return _ElementInfos;
            }
        }

        /// <summary>
        /// Returns -1 when the analysis is not a layer-bound point analysis; otherwise returns the
        /// analysis's own index for the key.
        /// </summary>
        public int KeyToIndex(object key)
        {
            if (this.Analysis is ILayerBoundPointAnalysis pktA)
            {
                return pktA.ObjectIndex(key);
            }
            return -1;
        }

        /// <summary>
        /// Returns a rectangle the size of the object's circle, centred on its position. Example:
        /// point (100, 50) with a 20 by 20 size gives the rectangle at (90, 40) with size 20 by 20.
        /// Null when there is no point analysis or the key is unknown.
        /// </summary>
        public ParallelogramF GetLocation(object key)
        {
            if (this.Analysis is not ILayerBoundPointAnalysis pktA)
            {
                return null;
            }

            var key2 = KeyToIndex(key);
            if (key2 < 0)
            {
                return null;
            }

            PointF pt = pktA.ObjectPosition(key2).ToPoint(ProjectionSettings);

            var m_geoArea = this.FindTypedParent<GeographicArea>();

            var imgArgs = HeatmapanalyseRasterProvider.CreateHeatmapImageArgs(
                GetIntendedViewportGeoBounds(),
                GetViewportGeoBounds());

            var size = HeatmapanalyseImplementation.GetUmkreisDurchmesserInKoord(pt, imgArgs);

            var r = new RectangleF(PointF.Empty, size);
            r = r.CenterOn(pt);
            return new ParallelogramF(r);
        }

        /// <summary>
        /// The outline is the ellipse inscribed in the location bounds, and the new path goes to
        /// the caller.
        /// </summary>
        public IGraphicsPath GetElementOutline(object key)
        {
            var loc = GetLocation(key);
            if (loc is null)
            {
                return null;
            }
            var p = Control.DrawingFactory.CreateGraphicsPath();
            p.AddEllipse(loc.Bounds);
            return p;
        }

        public string GetChildEntityName()
        {
            return "Heatmap-Berg";
        }

        #endregion

        #region XML

        /// <summary>
        /// MaxChildsAt is written as an attribute before the base class writes its content.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            h.WriteAttributeString("MaxChildsAt", MaxChildsAt);

            h.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
            // The current value is the default, so a missing attribute keeps whatever MaxChildsAt
            // held (0 after construction).
            MaxChildsAt = h.GetAttribute("MaxChildsAt", MaxChildsAt);

            h.ReadElements(base.ReadXml);
        }

        #endregion

        #region IListSource, ResultExtensionsEx.HackRenameResultTable

        /// <summary>
        /// Null without an analysis; otherwise the analysis's result table, renamed for this layer
        /// before it is returned.
        /// </summary>
        IList IListSource.GetList()
        {
            if (m_analysis is null)
            {
                return null;
            }
            var rt = m_analysis.GetResultTable();
            ResultTableHacks.HackRenameResultTable(rt, this);
            return rt;
        }

        /// <summary>
        /// False because GetList returns the result table itself rather than a list of lists.
        /// </summary>
        bool IListSource.ContainsListCollection
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region IResetable, IGeneralAnalysisLayer

        /// <summary>
        /// Returns false when the analysis does not implement both IHeatmapanalyse and IResetable;
        /// otherwise returns the analysis's own reset result.
        /// </summary>
        public bool Reset()
        {
            var ri = this.HeatmapAnalyse as IResetable;
            return ri is object
                && ri.Reset();
        }

        public bool CanReset()
        {
            var ri = this.HeatmapAnalyse as IResetable;
            if (ri is null)
            {
                return false;
            }
            return ri.CanReset();
        }

        #endregion

        #region IPhysicalKey

        string IPhysicalKey.GetPhysicalKey()
        {
            return PhysicalKeyHelper.GetPhysicalKey(this);
        }

        #endregion

        /// <summary>
        /// Only schedules a layout; the classification update itself runs in OnPerformLayout.
        /// </summary>
        private void Analysis_Changed(object sender, LTComponentChangedEventArgs e)
        {
            bool doInvalidate = this.Analysis?.IsUpdateDynamicKlassifizierungPending ?? false;
            if (doInvalidate)
            {
                InvalidateLayout();
            }
        }

        /// <summary>
        /// Runs the base layout first, then forces a pending classification update; the base's
        /// canceled flag is returned unchanged.
        /// </summary>
        protected override bool OnPerformLayout()
        {
            bool canceled = base.OnPerformLayout();

            bool doUpdate = this.Analysis?.IsUpdateDynamicKlassifizierungPending ?? false;
            if (doUpdate)
            {
                Analysis.ForcePendingUpdateDynamicKlassifizierung();
            }
            return canceled;
        }

        /// <summary>
        /// Returns cm per coordinate as given by GetCmPerCoord; internalBeginDrawContent inverts
        /// it.
        /// </summary>
        public float MeasurementScale
        {
            get
            {
                // Übergabewert als cm pro Geo. Cm ist Fixwert, Geo ist in Koordinaten.
                var cmProTwip = this.GetCmPerCoord();
                return cmProTwip;
            }
        }

        #region Hilfsklassen

        /// <summary>
        /// Builds element infos for the point analysis objects; visibility is tested against the
        /// layer mask, and bounding boxes come from GetLocation.
        /// </summary>
        private class HeatmapAnalysisElementInfoStub : VirtualChildProvidingLayerInfoStub
        {
            public HeatmapAnalysisElementInfoStub(HeatmapanalyseLayer layer)
                : base(layer)
            {

            }

            private HeatmapanalyseLayer Heatmap
            {
                get
                {
                    return (HeatmapanalyseLayer)this._Layer;
                }
            }

            public override IElementInfo GetElementInfo(int index)
            {
                // Null when the layer, manager or point analysis is missing or the object has no
                // ID, and then no info is created.
                var key = Heatmap?.m_vChildMgr?.Punktanalyse?.ObjectID(index);
                if (key == null)
                {
                    return null;
                }
                return new ElementInfo(this, key, index);
            }

            public override IElementInfo GetElementInfo(object key)
            {
                // A missing chain or an unknown key both end up as index -1 and give no info.
                int? index = Heatmap?.m_vChildMgr?.Punktanalyse?.ObjectIndex(key);
                int index2 = index ?? -1;
                if (index2 < 0)
                {
                    return null;
                }
                return new ElementInfo(this, key, index2);
            }

            /// <summary>
            /// Non-maskable layers use the base rule. A mask that gives no polygon counts as
            /// visible, an element without a location as hidden, and otherwise the element is
            /// visible when the mask touches its circle bounds.
            /// </summary>
            public override bool GetVisible(IElementInfo info)
            {
                if (this._Layer is not IMaskable maskable)
                {
                    return base.GetVisible(info);
                }

                var mask = MaskGeometryOps.ToPolyPolygon(maskable.Mask);
                if (mask is null)
                {
                    return true;
                }

                ParallelogramF loc = Heatmap.GetLocation(info.Key);
                if (loc is null)
                {
                    return false;
                }

                return mask.Touches(loc.Bounds);
            }

            /// <summary>
            /// Falls back to the base bounding box when the key has no location.
            /// </summary>
            public override RectangleF GetBoundingBox(IElementInfo info)
            {
                ParallelogramF loc = Heatmap.GetLocation(info.Key);
                if (loc is null)
                {
                    return base.GetBoundingBox(info);
                }

                return loc.Bounds;
            }
        }

        #endregion
    }
}
