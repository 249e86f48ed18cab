/*
 * Draws each district of an aggregation structure as lines, using the root layer's own border
 * drawing with its paint callback temporarily replaced. Draw first asks BorderPaint for one pen
 * per visible district (by default DefaultLinePaint, which fills m_defPenCache). It then installs
 * _BaseLineDraw.OnDraw as the root layer's BorderPaint, draws the root layer, and restores the
 * previous handler. OnDraw maps every root border to the districts it belongs to and returns
 * either that district's pen or a hatched pen mixing several districts' colours. Lock overlays,
 * selection highlighting and masks draw filtered line groups with a single uniform pen, and
 * projection changes clear the pen cache and rescale the stored pen widths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Comparison;
using BriveVik.Common.Controls;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using static BriveVik.Drawing.Extensions;
using BriveVik.Drawing.SpecialBrushes;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Layer.Helper;
using BriveVik.Maps.Aggregation.Layer.Masks;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using AggregationStructureEvents = BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;

namespace BriveVik.Maps.Aggregation.Layer {
    /// <summary>
    /// Ableitung, die als Linien zeichnet (die also als Strukturlayer in Geometrie
    /// immer aus regelkonformen Linien bestehen werden)
    /// </summary>
    [DefaultResourceClass(typeof(Layer_Resources))]
    public class AggregationLineLayer : AggregationBaseLayer,
        ILogicalBorderLayer,
         ISimpleMaskable, IPickSupport, IDisposable, IMaskProvider,
         IIconProvider, ISelectionAreaPainter, INeighbourIterator,
        IGeoProjectionSupport, ISperrungPainter, IPolylineGroupProvider {

        private static Brush s_brHatch = new HatchBrush(HatchStyle.DarkUpwardDiagonal, Color.Black, Color.Transparent);
        /// <summary>
        /// Shared comparers that order points by X or by Y alone.
        /// </summary>
        private static SortPtComparar scx = new SortPtComparar(SortPtComparar.SortModes.SortX);
        private static SortPtComparar scy = new SortPtComparar(SortPtComparar.SortModes.SortY);

        /// <summary>
        /// Runs once per application domain before the first instance exists, so the type is
        /// registered with the property-spec description provider before any layer is shown in a
        /// property grid.
        /// </summary>
        static AggregationLineLayer() {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationLineLayer));
        }

        public AggregationLineLayer() {

            // New layers colour their lines from each district's aggregate brush until a different
            // handler is assigned.
            BorderPaint = DefaultLinePaint;
        }

        protected override string GetLayerGeometriesName {
            get { return "Linien"; }
        }

        #region Special implementation stuff

        /// <summary>
        /// Each element of this layer is an AggregationLineElement bound to this layer and its key;
        /// ElementType below must name the same type.
        /// </summary>
        protected override ILayerElement CreateElement(object key) {
            return new BriveVik.Maps.Aggregation.Elements.AggregationLineElement(this, key);
        }

        public override Type ElementType {
            get { return typeof(Aggregation.Elements.AggregationLineElement); }
        }
        #endregion

        #region Style laydown
        /// <summary>
        /// Template style: DefaultLinePaint clones its pen once per district, and its pen width is
        /// the margin added to invalidation rectangles.
        /// </summary>
        private ILinearStyle m_defStyle = AggregationBorderLayer.CreateLinearStyle();

        /// <summary>
        /// Style, das zum Malen der Haupt-Rahmenlinien benutzt wird, wenn 
        /// DefaultLinePaint benutzt wird
        /// </summary>
        public IStyle DefaultStyle {
            get {
                // InitStyle runs on every read, so callers always receive an initialised style.
                InitStyle(m_defStyle);
                return m_defStyle;
            }
            set {
                // Only linear styles are accepted, because pen cloning and width conversion rely
                // on ILinearStyle. Assigning the same instance does nothing; otherwise the layer
                // is invalidated, and the pen cache is rebuilt on the next Draw through
                // RequestPens.
                if (!(value is ILinearStyle))
                    throw new ArgumentException("Style must be an ILinearStyle");
                if (value == m_defStyle) return;
                var os = m_defStyle;
                m_defStyle = (value as ILinearStyle);
                RaiseInvalidated();
            }
        }

        #endregion
        #region BorderPaint-Implementierung

        private BorderPaintHandler m_borderPaintHandler;
        /// <summary>
        /// Diese Eigenschaft bestimmt, wie Grenzlinien bei der Aggregationslayer zu 
        /// zeichnen sind. Ist sie im Auslieferungszustand auf DefaultBorderPaint 
        /// eingestellt, so hat der Benutzer über die Eigenschaft... das verwendetete
        /// Pen austauschbar
        /// </summary>
        public BorderPaintHandler BorderPaint {
            get {
                return m_borderPaintHandler;
            }
            set {
                // Assigning null falls back to DefaultLinePaint, so after construction the handler
                // is never null and RequestPens can call it without checking.
                if (m_borderPaintHandler == value) return;
                if (value == null)
                    m_borderPaintHandler = DefaultLinePaint;
                else m_borderPaintHandler = value;
                RaiseInvalidated();
            }
        }

        /// <summary>
        /// Unterstützt diese Implementation die Kernelfunktion
        /// </summary>
        public bool SupportsCallbackPaint { get { return true; } }

        /// <summary>
        /// Gibt die reale Breite der Linie an, die mit Pen dargestellt würde
        /// bei den aktuellen Parametern g.Transform... also unter Berücksichtigung
        /// des aktuellen Zooms.
        /// </summary>
        public float GetRealDisplayWidth(IGraphics g, float f) {
            // The width is computed by the root layer, because the root layer's geometry is what
            // is actually stroked during Draw.
            return RootLayer.GetRealDisplayWidth(g, f);
        }
        #endregion

        /// <summary>
        /// Backing field of DefaultPen; it is written to XML only when set, and its width is
        /// multiplied by scaleY on projection changes.
        /// </summary>
        private Pen m_defBrush = null;

        /// <summary>
        /// Standardpen der Layer; wird mitserialisiert und bei Projektionswechsel mitskaliert.
        /// </summary>
        public Pen DefaultPen {
            get { return m_defBrush; }
            set { m_defBrush = value; }
        }

        /// <summary>
        /// Standard-Strichzeichnen-Routine
        /// </summary>
        public bool DefaultLinePaint(object sender, BorderPaintEventArgs args) {
            // Pens requested through RequestPens arrive as LinePaintEventArgsEx and already carry
            // the district key. Other callers pass only a border index, which is resolved through
            // Structure.Elements. The return value is false for a fully transparent colour, so
            // such districts are not stroked.
            var lp = args as LinePaintEventArgsEx;
            object aggregateKey = (object)lp == null ? Structure.Elements[args.BorderKey].Key : lp.BorderIdObj;
            Pen pen;
            // A cache hit returns the same Pen object for every border of that district during one
            // Draw.
            if (m_defPenCache.TryGetValue(aggregateKey, out pen)) {
                args.Pen = pen;
                return args.Pen.Color.A > 0;
            }
            Brush br = Structure.GetAggregateBrush(aggregateKey);
            // On a miss the style pen is cloned, so giving it the district colour never alters
            // m_defStyle.
            var np = (Pen)m_defStyle.Pen.Clone();
            args.Pen = np;
            np.Color = CommonBrush.GetRepresentativeColor(br);
            // A style width in any unit other than World is converted to output size through the
            // styling context. World widths are already in map units and are kept as they are.
            TraceHelper.Assert(args.StylingContext != null, false);
            //IStyle.Width ist ein scaled value...
            if (m_defStyle.Unit != Units.World && args.StylingContext != null)
                args.Pen.Width = args.StylingContext.ToOutputSize(args.Pen.Width, m_defStyle.Unit);
            // The pen is cached after its width has been converted, so later hits skip both the
            // brush lookup and the conversion.
            m_defPenCache[aggregateKey] = args.Pen;
            return args.Pen.Color.A > 0;
        }

        /// <summary>
        /// The rectangle grows by the full pen width on every side. For example, a 10×10 rectangle
        /// with a width-3 pen becomes 16×16, which covers strokes centred on the edges.
        /// </summary>
        private RectangleF GetInflatedByStyle(RectangleF frt) {
            var pw = m_defStyle.Pen.Width;
            frt.Inflate(pw, pw);
            return frt;
        }

        protected override IEnumerable<RectangleF> GetInvalidationArea(AggregationStructureEvents.AggregatesChangedEventArgs e) {
            // Without changed roots, the base layer's areas are invalidated in addition to the
            // kernel areas. With changed roots, only the kernel areas are used. Every rectangle is
            // widened by the line width.
            if (e.ChangedRoots == null) {
                foreach (var frt in base.GetInvalidationArea(e)) {
                    yield return GetInflatedByStyle(frt);
                }
            }
            foreach (var frt in GetKernelInvalidationArea(e)) {
                yield return GetInflatedByStyle(frt);
            }
        }
        /// <summary>
        /// Per-district pens keyed by district key. They are filled by DefaultLinePaint and emptied
        /// at the start of every RequestPens and on projection changes.
        /// </summary>
        Dictionary<object, Pen> m_defPenCache = new Dictionary<object, Pen>();
        private Dictionary<object, Pen> RequestPens(DrawArgs drawArgs) {
            // Clearing first makes every Draw pick up current aggregate brushes and style widths.
            m_defPenCache.Clear();
            // The result maps every current district key to a pen, or to null when the district is
            // off-screen or has no pen.
            var res = new Dictionary<object, Pen>(LTGeneralKeyComparer.Instance);
            foreach (object aggregationKey in Structure.CurrentDistrictKeys) {
                uint index = (uint)Structure.KeyToIndexMapper[aggregationKey];
                var rectGeo = GetAreaBounds(aggregationKey).GetNormalized();
                // The event carries the key both as a string and as an object, plus the district
                // index. AllowModifyPen is false because the handler is expected to supply the pen
                // itself.
                var bpEvt = new LinePaintEventArgsEx(
                    drawArgs.StylingContext,
                    aggregationKey.ToString(), aggregationKey, // "Unique Border-ID"
                    index, // Border-Index
                    drawArgs.Graphics.DrawingFactory
                    )
                {
                    Pen = null,
                    AllowModifyPen = false
                };
                // BorderPaint is called only for districts whose normalised bounds are visible.
                // Off-screen districts get a null pen, which OnDraw treats as nothing to draw.
                if (drawArgs.Graphics.IsVisibleSafe(rectGeo)) {
                    BorderPaint(this, bpEvt);
                }
                else {
                    bpEvt.Pen = null;
                }
                res[aggregationKey] = bpEvt.Pen;
            }
            return res;
        }

        static ILogicalBorderLayer GetRootLayer(IGeographicStructure st) {
            // Casts the generic root layer; an InvalidCastException results if that layer does not
            // implement ILogicalBorderLayer.
            return (ILogicalBorderLayer)AggregationBaseLayer.GetRootLayer(st);
        }

        private ILogicalBorderLayer RootLayer {
            // Resolved from Structure on every access, so it follows structure changes without
            // caching.
            get { return GetRootLayer(Structure); }
        }

        /// <summary>
        /// Border paint arguments that also carry the district key as an object, so
        /// DefaultLinePaint can use the key directly instead of looking it up by index.
        /// </summary>
        class LinePaintEventArgsEx : BorderPaintEventArgs {
            public LinePaintEventArgsEx(IStylingContext stylingContext, string borderId, object borderIdObj, uint borderIndex, IDrawingFactory fact) : base(stylingContext, borderId, borderIndex, fact) {
                BorderIdObj = borderIdObj;
            }
            public object BorderIdObj {
                get;
                set;
            }
        }

        private void ColorizeLockSignaling(Pen p, object key) {
            if (p == null) return;
            var dd = Structure.DistrictPropertyStore.GetDistrictData(key);
            if (dd == null) return;
            if (dd.LockState.AllAllowed) return;
            var farbe = CommonBrush.GetRepresentativeColor(dd.Fill);
            var hellsperrfarbe = ColorExtensions.Merge(Color.DarkGray, 0.9f, farbe, 0.1f);
            if (p != null) {
                p = (Pen)p.Clone();
                p.Color = hellsperrfarbe;
            }
        }

        /// <summary>
        /// A single shared pen is returned for every locked reference, so its width always reflects
        /// the most recent call.
        /// </summary>
        private Pen m_lockedPen = new Pen(Color.DarkGray);

        private Pen GetLockReferenceSignalingPen(Pen p, object keySrc, object keyTgt) {
            // Returns p unchanged unless all inputs exist, the reference is writable and
            // modifiable, and the specific link from keySrc to keyTgt is locked. Only in that case
            // is the grey pen returned, using p's width.
            if (p == null || keySrc == null || keyTgt == null) return p;
            var refer = Structure.Reference as IWritableReference;
            if (refer == null || !refer.CanModifyReference) return p;
            if (!refer.GetSpecificReferenceLock(keySrc, keyTgt).Locked) return p;
            m_lockedPen.Width = p.Width;
            return m_lockedPen;
        }

        /// <summary>
        /// Einmal zeichnen, mittels Delegate vom Tiefer angelegen
        /// </summary>
        /// <param name="drawArgs"></param>
        public override void Draw(DrawArgs drawArgs) {

            // Without a structure there is neither a root layer nor any districts, so nothing is
            // drawn.
            if (Structure == null) return;
            Stopwatch taskZeit = new Stopwatch();
            taskZeit.Start();
            // Pens are gathered before the mask is applied, so their visibility test uses the
            // unmasked clip.
            var pens = RequestPens(drawArgs);

            ApplyMask(drawArgs);

            try {

                var ii = new _BaseLineDraw {
                    pens = pens,
                    parent = this
                };

                // The root layer's handler is restored in the inner finally, before the mask is
                // removed, even if drawing throws. Without this, the root layer would keep
                // painting with this layer's pens.
                var rlm = RootLayer.BorderPaint;
                try {
                    RootLayer.BorderPaint = ii.OnDraw;
                    ((ILogicalLayer)RootLayer).Draw(drawArgs);
                }
                finally {
                    RootLayer.BorderPaint = rlm;
                }
            }
            finally {
                RemoveMask(drawArgs);
            }
            taskZeit.Stop();
        }


        /// <summary>
        /// Plain holder pairing a brush with a pen.
        /// </summary>
        class _PenBrush {
            public Brush Brush;
            public Pen Pen;
        }

        /// <summary>
        /// Callback state that lives for one Draw. It holds the pens from RequestPens and remembers
        /// the last pen it handed out.
        /// </summary>
        class _BaseLineDraw {
            public Dictionary<object, Pen> pens;
            public AggregationLineLayer parent;
            /// <summary>
            /// The last pen handed out and its width at that moment. The width is restored before
            /// the next border, so a width change made while one border is drawn does not carry
            /// over to other borders that share the cached pen.
            /// </summary>
            Pen m_lastPen;
            float m_lastPenWidth;

            void CheckRestoreLastPen() {
                if (m_lastPen != null) {
                    m_lastPen.Width = m_lastPenWidth;
                }
                m_lastPen = null;
            }
            void SaveLastPen(Pen p) {
                m_lastPen = p;
                // A null pen records width 0; CheckRestoreLastPen then has nothing to restore.
                m_lastPenWidth = p?.Width ?? 0;
            }

            public bool OnDraw(object sender, BorderPaintEventArgs args) {
                CheckRestoreLastPen();
                // Lists the districts that contain this root border. Null means the border belongs
                // to no district and is skipped.
                IEnumerable aggrKeys = AggregationStructure.GetAggregationKeys(parent.Structure, args.BorderKey);
                if (aggrKeys == null) return false;
                var borderKeys = new ArrayList();
                foreach (object key in aggrKeys) {
                    // A null ElementFilter admits every district.
                    if (parent.ElementFilter == null || parent.ElementFilter.Contains(key))
                        borderKeys.Add(key);
                }
                if (borderKeys.Count == 0) {
                    return false;
                }
                //Only one Key, use this Pen avoiding multiple pen boost

                if (borderKeys.Count == 1) {
                    Pen p = null;
                    // With a single district, its pen is used directly. If the key is missing from
                    // the dictionary, args.Pen keeps the value it arrived with.
                    if (pens.TryGetValue(borderKeys[0], out p)) {
                        args.Pen = p;
                    }
                    SaveLastPen(args.Pen);
                    return args.Pen != null;
                }

                //Viele Linien also erzeuge einen neuen Pen mit dem zu vorhandenen Farben passenden Brush
                args.Pen = GetMultiPen(args.BorderKey, borderKeys);
                SaveLastPen(args.Pen);
                return args.Pen != null;
            }

            /// <summary>
            /// Collects the colours of the non-null pens in key order and the largest width among
            /// them. Returns null when every pen is null, for example when all the districts are
            /// off-screen.
            /// </summary>
            private Pen GetMultiPen(object baseKey, ArrayList aggrKeys) {
                var colors = new List<Color>();
                float resPenWidth = 0;
                foreach (object k in aggrKeys) {
                    Pen p = null;
                    if (pens.TryGetValue(k, out p) && p != null) {
                        var ki = AggregationStructure.GetAggregationKeys(parent.Structure.BaseLayer, baseKey).FirstOrDefault();
                        var col = p.Color;
                        colors.Add(col);
                        resPenWidth = Math.Max(resPenWidth, p.Width);
                    }
                }
                if (colors.Count == 0) return null;

                Brush res = BriveVik.Drawing.SpecialBrushes.WideHatchBrushExtensions.CreateWideHatchBrushOptimized(colors.ToArray(), 5f, HatchStyle.BackwardDiagonal);
                return new Pen(res, resPenWidth);
            }
        }

        /// <summary>
        /// Lazily yields the keys of elements whose placement is visible and that pass doDraw; a
        /// null predicate accepts every visible element.
        /// </summary>
        static IEnumerable<object> GetLineKeysToDraw(IGraphics g, ILogicalLayer layer, Predicate<object> doDraw) {
            // relevante Linien zusammenstellen
            foreach (ILayerElement el in layer.Elements) {
                if (g.IsVisibleSafe(el.ParentPlacement)) {
                    if (doDraw == null || doDraw(el.Key)) {
                        yield return el.Key;
                    }
                }
            }
        }

        /// <summary>
        /// Draws every selected line of a layer with one pen by merging the selected lines into a
        /// single outline. Layers that do not provide polyline groups are wrapped. The path is
        /// split against the clip bounds, and each piece is disposed after it is drawn.
        /// </summary>
        static void DrawLinesFilteredUniform(IGraphics g, Pen pn, ILogicalLayer layer, Predicate<object> doDraw, bool hintDrawMostLines) {
            var ks = GetLineKeysToDraw(g, layer, doDraw).ToArray();
            if (ks.Length == 0) return;
            var plg = layer as IPolylineGroupProvider;
            if (plg == null) {
                plg = new PolylineGroupWrapper(layer);
            }
            var grpOutline = plg.GetOutlineFor(ks);
            if (grpOutline == null) return;
            var polyGrp = grpOutline.PolylineGroup;
            if (polyGrp == null) return;
            foreach (var gp in polyGrp.GetSplittedPath(100000, g.ClipBounds, g.DrawingFactory)) {
                PixGraphics.DrawPath(g, pn, gp);
                gp.Dispose();
            }
        }

        #region ISperrungPainter, UniformBrushToPen

        Pen UniformBrushToPen(Brush br, IGraphics g, float fMinPixWidth) {
            // The minimum pixel width is converted to map units through the inverted transform.
            // For example, at 10 pixels per unit, 5 px becomes 0.5, which is then raised to the
            // default style's pen width if that width is larger.
            var mi = g.Transform.Inverted();
            br = CommonBrush.PrepareForDrawing(br, g);
            var fPenWidth = mi.TransformSize(fMinPixWidth);
            // The type test fails only when the style is null, which SetDefaultStyle can produce
            // through its as-cast.
            if (DefaultStyle is ILinearStyle) {
                fPenWidth = Math.Max(fPenWidth, ((ILinearStyle)DefaultStyle).Pen.Width);
            }
            var np = new Pen(br, fPenWidth);
            return np;
        }
        #endregion

        #region Selektion

        bool ISelectionAreaPainter.UseDrawSelection { get { return true; } }

        /// <summary>
        /// Egal ob Linie, Polygon oder Polypolygon: 
        /// Der Einfachheit holber verwenden wir den BorderStyle und pumpen ihn etwas auf,
        /// bevor wir zeichnen...
        /// </summary>
        /// <param name="e"></param>
        public void DrawSelection(DrawSelectionArgs e) {
            // Draws a thickened copy of the border style under every selected line.
            if (e.BorderStyle == null) return;

            // The style is cloned so widening it leaves the caller's pen untouched. The width is
            // 1.4 times the style width, read as pixels and converted to map units; a width of 2
            // becomes 2.8 px.
            using var border = (Pen)e.BorderStyle.Clone();
            border.Width = e.Graphics.Transform.Inverted().TransformSize(e.BorderStyle.Width * 1.4f) ;
            DrawLinesFilteredUniform(e.Graphics, border, this, m_selection.Contains, m_selection.Count > (Elements.Count / 3));
        }

        #endregion

        #region ISperrungPainter-Implementierung

        private void DoDrawZuordnungssperrung(DrawSperrungArgs args) {
            var g = args.Graphics;
            // Reference locks are drawn only when the reference can be modified.
            var ctrl = Structure.Reference as IWritableReference;
            if (ctrl == null || !ctrl.CanModifyReference) return;
            ILogicalLayer refStr = Structure.BaseLayer as ILogicalLayer;
            // They are drawn on the base layer's lines. When the base is itself an aggregation
            // structure, a temporary line layer is created over it to supply those lines.
            if (refStr == null && Structure.BaseLayer is AggregationStructure) {
                var als = new AggregationLineLayer();
                als.Structure = Structure.BaseLayer as AggregationStructure;
                refStr = als;
            }

            if (refStr == null) return;
            Brush uki = args.UniformSperrungBrush != null ? args.UniformSperrungBrush : AggregationAreaLayer.GetReferenceLockBrush(args.Graphics.DrawingFactory);

            var pn = UniformBrushToPen(uki, g, 5f);
            // A temporary area layer over this structure decides for each base key whether an
            // upward reference from it is locked.
            var alDummy = new AggregationAreaLayer();
            alDummy.Structure = Structure;
            DrawLinesFilteredUniform(g, pn, refStr,
                key => alDummy._HasLockedUpwardReference(key)
                , false
                );
        }

        void DoDrawDistriktsperrung(DrawSperrungArgs args) {
            var g = args.Graphics;
            // District locks are drawn on this layer's own lines, grey by default, for every
            // district whose lock state does not allow everything.
            Brush uki = args.UniformSperrungBrush != null ? args.UniformSperrungBrush : Brushes.DarkGray;
            var pn = UniformBrushToPen(uki, g, 5f);
            DrawLinesFilteredUniform(g, pn, this,
                key => !((Aggregation.Elements.AggregationStructureElement)Structure.Elements[key]).PropSperrung.AllAllowed
                , false);
        }

        void DoDrawZusatzsperrung(DrawSperrungArgs args) {
            // Nothing is drawn without a predicate. The brush and pen variants are independent,
            // and when both are set the pen is drawn over the brush.
            if (args.HasZusatzSperrung == null) return;
            if (args.ZusatzSperrungBrush != null) {
                var pn = UniformBrushToPen(args.ZusatzSperrungBrush, args.Graphics, 5f);
                DrawLinesFilteredUniform(args.Graphics, pn, this,
                    args.HasZusatzSperrung, false
                    );
            }
            if (args.ZusatzSperrungPen != null) {
                DrawLinesFilteredUniform(args.Graphics, args.ZusatzSperrungPen, this,
                    args.HasZusatzSperrung, false
                    );
            }
        }

        public void DrawSperrung(DrawSperrungArgs args) {
            // The graphics state is saved and restored, so transforms or clips changed by the
            // overlays do not leak to later drawing.
            var res = args.Graphics.Save();
            try {
                // Priorität der Zeichenweise: Zuordnungssperrung, Distriktsperrung
                if (args.DoDrawPart(DrawSperrungParts.Zuordnungssperrung)) {
                    DoDrawZuordnungssperrung(args);
                }
                if (args.DoDrawPart(DrawSperrungParts.Distriktsperrung)) {
                    DoDrawDistriktsperrung(args);
                }
                if (args.DoDrawPart(DrawSperrungParts.ZusatzSperrung)) {
                    DoDrawZusatzsperrung(args);
                }
            }
            finally {
                args.Graphics.Restore(res);
            }
        }
        #endregion

        #region XML-Serialisierung

        public override void ReadXml(XmlReader reader) {

            var ar = new LTXmlReaderHelper(reader);
            // DefaultPen is optional in the XML, because WriteXml writes it only when set, so it
            // is applied through a callback.
            ar.ReadDelayed("DefaultPen", af => { DefaultPen = af; });

            ar.ReadElements(base.ReadXml);
            // The style is read into the existing style object, and the result is cast back to a
            // linear style.
            m_defStyle = (ILinearStyle)ar.Read("Style", (IXmlSerializable)m_defStyle);
        }

        public override void WriteXml(XmlWriter writer) {
            var aw = new LTXmlWriterHelper(writer);
            aw.WriteBaseClass(base.WriteXml);
            if (DefaultPen != null)
                aw.Write("DefaultPen", DefaultPen);
            aw.Write("Style", m_defStyle);
        }
        #endregion

        #region Abstrakte implementierungsentwurfsmuster

        /// <summary>
        /// Routed through the DefaultStyle getter, so the style is initialised before it is
        /// returned.
        /// </summary>
        protected override IStyle GetDefaultStyle() {
            return DefaultStyle;
        }
        protected override void SetDefaultStyle(IStyle st) {
            var os = m_defStyle;
            // Unlike the DefaultStyle setter, this does not throw: a style that is not an
            // ILinearStyle is stored as null. Listeners receive both the old and the new style,
            // followed by a scale-dependent style notification.
            m_defStyle = st as ILinearStyle;
            RaiseComponentPropertyChanged("DefaultStyle", os, DefaultStyle);
            RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason.DefaultStyleChanged);
        }

        #endregion

        public IImage GetIcon(IconProviderArgs args) {
            // An area icon of the requested size with the structure's bitmaps added on top.
            var bit = (IBitmap)IconSupport.GetArealIcon(Color.White, Color.Gray, args.Size, false);
            IconHelper.AddStrukturBitmaps(bit, this.Structure);
            return bit;
        }

        public IMask GetMask(IEnumerable enumObjects) {
            var gph = new List<PolyPolygonF>();
            var inRect = RectangleF.EmptyGstv;
            // Starts from the combined bounds of the requested elements.
            foreach (object key in enumObjects) {
                inRect.Insert(Elements[key].ParentPlacement);
            }
            var hardRect = inRect;
            // Both rectangles grow in proportion to the layer's extent. For a layer 10000 units
            // wide, the crop grows by 10 per side and the boundary by 20, so the boundary stays
            // outside the crop.
            inRect.Inflate(this.ParentPlacement.Width / 1000, ParentPlacement.Height / 1000);
            hardRect.Inflate(this.ParentPlacement.Width / 500, ParentPlacement.Height / 500);
            var lvmp = new LinesVoronoiMaskProvider(this) {
                HardCrop = inRect,
                Begrenzung = new PolygonF(hardRect)
            };
            var maskProvide = lvmp.GetMask(enumObjects);
            // The Voronoi mask is wrapped together with the keys and the structure it was built
            // for.
            var np = new AggregationLayerDefinedMask(enumObjects.Cast<object>(), this.Structure, maskProvide.Mask);
            return np;
        }

        /// <summary>
        /// Samples about maxPoints points spread evenly across all polygons of a district outline.
        /// A maxPoints of 0 causes a division by zero.
        /// </summary>
        private static IEnumerable<PointF> GetDistrictShapePointSel(AggregationStructure ast, object key, int maxPoints) {
            PolyPolygonF shp = ast.GetAreaShape(key);
            if (shp == null) yield break;
            int nTotalKoordCount = shp.TotalPointCount;
            // Step size across all points. For example, 1000 points with maxPoints 100 give a step
            // of 10.
            int nStep = Math.Max(1, nTotalKoordCount / maxPoints);
            int nKoord = 0;
            foreach (PolygonF poly in shp.Polygons) {
                if (nKoord < poly.PointCount) {
                    while (nKoord < poly.PointCount) {
                        yield return poly.Points[nKoord];
                        nKoord += nStep;
                    }
                }
                // Carries the leftover offset into the next polygon. A polygon of 25 points yields
                // indices 0, 10 and 20, and the next polygon starts at 30 − 25 = 5, which keeps
                // the spacing even. A polygon shorter than the offset is skipped and only reduces
                // it.
                nKoord -= poly.PointCount; //falls Überlauf von nStep und
                                           // in nächste if-Zweig muss (wichtig!)
            }
        }

        private static IEnumerable<PointF> GetRootPointSel(AggregationStructure ast, object key, int maxPoints) {
            var rcs = ast.GetRootAreasIn(key).ToArray();
            var s = ast.RootLayer;
            int nRectCount = Math.Min(rcs.Length, maxPoints);
            // Zero root areas give step 1 and an empty loop. With 250 areas and maxPoints 100 the
            // step is 250 / 100 = 2.
            int nStep = nRectCount == 0 ? 1 : Math.Max(1, rcs.Length / nRectCount);
            var prl = new List<PointF>(nRectCount);
            for (int i = 0; i < rcs.Length; i += nStep) {
                var pt = rcs[i].RepresentativePoint;
                // Empty representative points are skipped.
                if (!pt.IsEmpty) {
                    yield return pt;
                }
            }
        }

        public static PointF GetRepresentativePoint(AggregationStructure ast, object key) {

            var shp = ast.GetAreaShape(key);
            // Districts without a shape return PointF.Empty. Otherwise a central point is taken
            // from the shape's skeleton.
            if (shp == null) return PointF.Empty;
            return SpecialOps.GetSkeletonCentralPoint(shp, 30);
        }





        /// <summary>
        /// Neighbours can be listed only while a structure is attached.
        /// </summary>
        bool INeighbourIterator.SupportsGetNeighbours { get { return Structure != null; } }

        IEnumerable INeighbourIterator.GetNeighbours(object key) {
            // Neighbours are found by geometric testing.
            return EnumNeighboursByGeometricTest(key);
        }

        protected override void OnProjectionChanged(SpatialReference htFrom, SpatialReference htTo,
            float scaleX, float scaleY) {
            // Runs after the base update. Cached pens have widths for the old projection, so the
            // cache is emptied, the style is scaled by both factors, and the stand-alone pens are
            // scaled by scaleY.
            base.OnProjectionChanged(htFrom, htTo, scaleX, scaleY);
            m_defPenCache.Clear();
            m_defStyle?.Scale(scaleX, scaleY);
            if (m_defBrush != null) {
                m_defBrush.Width *= scaleY;
            }
            if(m_lockedPen!=null) {
                m_lockedPen.Width *= scaleY;
            }
        }

        public IPolylineGroup GetOutlineFor(IEnumerable keys) {
            // When the root layer provides outlines itself, district keys are translated into
            // root-layer base area keys, with missing base areas added as DbNull, before asking
            // for the outline. The keys are turned into an array because they are enumerated more
            // than once.
            var bd = RootLayer as IPolylineGroupProvider;
            if (bd != null) {
                var keys2 = AggregationStructure.GetBaseAreaKeysIn(
                    this.Structure, keys.Cast<object>(), this.Structure.RootLayer,
                    AggregationStructure.CheckAreaInFlags.AddMissingBaseAreasToDbNull
                    );

                //Umwandeln in Array für Mehrfachenumeration
                keys2 = keys2.ToArray();
                return bd.GetOutlineFor(keys2);
            }
            //Aggregate sind immer so breit wie die einstellige Ursprungsstruktur, die als Zeichnungsstruktur
            //benutzt wird...
            var bd2 = new PolylineGroupWrapper(RootLayer);
            // Otherwise the root layer is wrapped and receives the district keys unchanged.
            return bd2.GetOutlineFor(keys);
        }

        class SortPtComparar : IComparer<PointF> {
            private SortModes m_sm;

            public SortPtComparar(SortModes sm) {
                m_sm = sm;
            }

            /// <summary>
            /// Compares only the chosen coordinate, so points with the same X (or Y) compare as
            /// equal.
            /// </summary>
            public int Compare(PointF pt1, PointF pt2) {
                if (m_sm == SortModes.SortX) {
                    if (pt1.X < pt2.X) return -1;
                    return pt1.X == pt2.X ? 0 : 1;
                }
                if (pt1.Y < pt2.Y) return -1;
                return pt1.Y == pt2.Y ? 0 : 1;
            }

            public enum SortModes {
                SortX,
                SortY
            }
        }
    }
}
