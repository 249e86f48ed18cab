/*
 * Draws aggregation point symbols, and when the structure's reference uses multi-assignment it
 * draws one symbol per root-layer element instead of using the base point drawing. DrawRootPoints
 * is the shared loop: it filters root elements by clip bounds and mask visibility, optionally
 * clips to district areas, mirrors around each centroid and hands the point to a callback. Normal
 * drawing passes a callback that paints with aggregate brushes, and lock drawing passes one that
 * marks root points having locked keys. The per-draw clip flag is shared state that Draw and the
 * lock pass set before the loop reads it.
 */
using BriveVik.Common;
using BriveVik.Common.Comparison;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Layer.Internal;
using BriveVik.Maps.Aggregation.Layer.SpecialStyles;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Special;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Layer
{
    [DefaultResourceClass(typeof(Layer_Resources))]
    public class AggregationMultipointLayer : AggregationPointLayer, ISperrungPainter, IMaskProvider
    {
        /// <summary>
        /// Shows the clip option as a two-way choice using the resource labels for clipping and not
        /// clipping overlapping symbols.
        /// </summary>
        class EditPropClipAtDistrictAreaConverter : BriveVik.Common.TypeConverter.BoolTypeConverter
        {
            public EditPropClipAtDistrictAreaConverter()
                : base(Layer_Resources.UeberlappendeSymboleClip, Layer_Resources.UeberlappendeSymboleNoClip)
            {
            }
        }

        #region DrawNormal

        /// <summary>
        /// Draw controller for the normal multi-assignment pass; the root area controller's paint
        /// event supplies the brush and pen used for each root point's symbol.
        /// </summary>
        private class _DrawNormal : RootAreaDrawController
        {
            public AggregationPointLayer ParentPointlayer
            {
                get { return (AggregationPointLayer)parent; }
            }

            private AreaLayerStyle st = new AreaLayerStyle();

            /// <summary>
            /// drawArgs is not stored; only the parent layer is set here, and DrawByRootPoints
            /// assigns the brushes afterwards.
            /// </summary>
            public _DrawNormal(AggregationPointLayer mpl, DrawArgs drawArgs)
            {
                parent = mpl;
            }

            /// <summary>
            /// Looks up the root element in the projected root layer and skips keys without one;
            /// OnDraw fills brush and pen in the event args, which then paint the default
            /// punctiform symbol.
            /// </summary>
            public void DrawNormal(DrawArgs drawArgs, PointF fptCentroid, object rootkey)
            {
                var rootElement = parent.GetProjectedRootLayer().Elements[rootkey];
                if (rootElement == null)
                {
                    return;
                }

                var eaArgs = new AreaPaintEventArgs(drawArgs.StylingContext, rootElement.Key.ToString(), rootElement.Index,
                    rootElement.ParentPlacement);
                OnDraw(this, eaArgs);

                DrawSymbolWithBrush(drawArgs,
                    fptCentroid, ParentPointlayer.DefaultStyle as BasicPunctiformStyle, eaArgs.Brush, eaArgs.Pen);
            }

            protected override AreaLayerStyle GetDefaultStyle()
            {
                return this.st;
            }
        }

        #endregion

        #region ZuordnungssperreDraw

        /// <summary>
        /// Holds the state for the assignment-lock callback; Layer and DrawArgs must be set before
        /// the callback is passed to DrawRootPoints.
        /// </summary>
        private class _ZuordnungssperreDraw
        {
            public AggregationMultipointLayer Layer { get; set; }
            public DrawSperrungArgs DrawArgs { get; set; }

            /// <summary>
            /// A root point is marked only if at least one aggregation key under it in the base
            /// layer has a locked upward reference. A uniform lock brush takes precedence over the
            /// reference lock brush from the graphics' drawing factory, and no pen is used.
            /// </summary>
            public void CallbackDrawZuordnungssperre(DrawArgs drawArgs, PointF fptCentroid, object rootkey)
            {
                #region check lock

                var bExists = false;

                foreach (var key in AggregationStructure.GetAggregationKeys(Layer.Structure.BaseLayer, rootkey))
                {
                    if (Layer._HasLockedUpwardReference(key))
                    {
                        bExists = true;
                        break;
                    }
                }

                if (!bExists)
                    return;

                #endregion

                Brush brush = null;

                if (DrawArgs.UniformSperrungBrush != null)
                {
                    brush = DrawArgs.UniformSperrungBrush;
                }
                else
                {
                    brush = AggregationAreaLayer.GetReferenceLockBrush(((IHasDrawingFactory)DrawArgs.Graphics).DrawingFactory);
                }

                AggregationMultipointLayer.DrawSymbolWithBrush(drawArgs,
                    fptCentroid, Layer.DefaultStyle as BasicPunctiformStyle, brush, null);
            }
        }

        #endregion

        /// <summary>
        /// Registers the layer type with the property description provider once, before any
        /// instance's properties are described.
        /// </summary>
        static AggregationMultipointLayer()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationMultipointLayer));
        }

        /// <summary>
        /// Called by DrawRootPoints for each visible root point, with its projected centroid and
        /// root key.
        /// </summary>
        private delegate void DrawRootPointCallback(DrawArgs drawArgs, PointF fptCentroid, object rootkey);

        /// <summary>
        /// Artificial clip to prevent symbols leaving district area.
        /// </summary>
        private bool m_bClipAtDistrictArea = true;

        /// <summary>
        /// User setting persisted in XML as DoClipAtDistrictArea and off by default; clipping
        /// happens only when both it and the per-draw m_bClipAtDistrictArea are true.
        /// </summary>
        private bool m_bDoClipAtDistrictArea = false;

        public AggregationMultipointLayer()
        {
            DefaultStyle = new MultipointLayerStyle();
        }

        protected override string GetLayerGeometriesName
        {
            get { return Layer_Resources.Symbole; }
        }

        protected override ILayerElement CreateElement(Object key)
        {
            return new AggregationMultiPointElement(this, key);
        }

        public override System.Type ElementType
        {
            get { return typeof (AggregationMultiPointElement); }
        }

        [CategoryRes("DarstellungUeberlappenderSymbole")]
        [LTPropertyRes("Sichtbarkeit")]
        [TypeConverter(typeof (EditPropClipAtDistrictAreaConverter))]
        public bool EditPropClipAtDistrictArea
        {
            get { return m_bDoClipAtDistrictArea; }
            set
            {
                // Unchanged values return early, so Invalidated is raised only on a real change.
                if (m_bDoClipAtDistrictArea == value)
                    return;
                m_bDoClipAtDistrictArea = value;
                RaiseInvalidated();
            }
        }

        /// <summary>
        /// Wheather to clip or not...
        /// </summary>
        protected override bool ClipAtDistrictArea
        {
            get { return m_bDoClipAtDistrictArea && m_bClipAtDistrictArea; }
        }

        /// <summary>
        /// Clipping is enabled only when the scale-adapted symbol width times the transform's first
        /// matrix element exceeds 5; for example, width 2 at scale 3 gives 6 and clips, while at
        /// scale 2 it gives 4 and does not.
        /// </summary>
        private void SetClipAtDistrictArea(DrawArgs drawArgs)
        {
            var distScreen = GetScaleAdaptedDefaultStyleWidth(drawArgs.StylingContext) *
                             drawArgs.Graphics.Transform.Elements[0];
            SetClipAtDistrictArea(distScreen > 5);
        }

        private void SetClipAtDistrictArea(bool b)
        {
            m_bClipAtDistrictArea = b;
        }

        /// <summary>
        /// artificial clip to prevent symbols leaving their districts
        /// </summary>
        private void ClipRootPoint(IGraphics grfx, Object rootkey)
        {
            // Restricts the graphics to the district areas of all aggregation keys under the root
            // key.
            DoClipAtDistrictArea(grfx, AggregationStructure.GetAggregationKeys(Structure, rootkey));
        }

        private bool IsRootPointVisible(Object rootKey, PointF fptCentroid)
        {
            // With no mask, or an infinite one, every point is visible; otherwise the root point
            // shows if any of its distinct aggregation keys sees the centroid.
            if (Mask == null || Mask.IsInfinite)
            {
                return true;
            }

            var iRootKeys =
                AggregationStructure.GetAggregationKeys(Structure, rootKey).Distinct();

            foreach (var key in iRootKeys)
            {
                if (IsPointVisible(key, fptCentroid))
                {
                    return true;
                }
            }

            return false;
        }

        private void DrawRootPoints(DrawArgs drawArgs, DrawRootPointCallback dpc)
        {
            // Nothing is drawn until the structure exists and is Ready.
            if (Structure == null || !Structure.Ready)
                return;

            var grfx = drawArgs.Graphics;
            var bIfEmpty = grfx.Clip.IsEmpty(grfx);

            var rectClip = grfx.ClipBounds;
            var ms = DefaultStyle as BasicPunctiformStyle;
            var sizeScal = GetScaleAdaptedDefaultStyleWidth(drawArgs.StylingContext);

            // The clip rectangle is enlarged by the symbol width, so symbols whose centre lies
            // just outside but which reach into view are still drawn; an empty clip skips the
            // bounds test.
            rectClip.Inflate(sizeScal, sizeScal);

            var mir = new Mirroring();
            var nAspectDef = (float)ms.TransparentImage.Size.Width / ms.TransparentImage.Size.Height;

            var layerRootProjected = GetProjectedRootLayer();
            foreach (ILayerElement element in layerRootProjected.Elements)
            {
                var fptCentroid = element.RepresentativePoint;
                if (fptCentroid.IsEmpty)
                    continue;
                if (!bIfEmpty && !rectClip.Contains(fptCentroid))
                {
                    continue;
                }
                if (!IsRootPointVisible(element.Key, fptCentroid))
                    continue;

                // When district clipping is on, the graphics state is saved before clipping and
                // restored in finally, so one root point's clip never carries over to the next;
                // mirroring also ends even if the callback throws.
                GraphicsState gs = null;

                if (ClipAtDistrictArea)
                {
                    gs = grfx.Save();
                    ClipRootPoint(grfx, element.Key);
                }

                try
                {
                    mir.BeginMirror(grfx, fptCentroid);
                    dpc(drawArgs, fptCentroid, element.Key);
                }
                finally
                {
                    mir.EndMirror(grfx);
                    if (gs != null)
                    {
                        grfx.Restore(gs);
                    }
                }
            }
        }

        /// <summary>
        /// Maps each element key of this layer, using the general key comparer, to the structure's
        /// aggregate brush with no pen; the normal draw controller uses this map.
        /// </summary>
        protected Dictionary<object, _PenBrush>
            RequestBrushes(DrawArgs drawArgs)
        {
            var dct = new Dictionary<object, _PenBrush>(LTGeneralKeyComparer.Instance);
            foreach (ILayerElement el in this.Elements)
            {
                _PenBrush pb = new _PenBrush(this.Structure.GetAggregateBrush(el.Key),
                    null);

                dct[el.Key] = pb;
            }

            return dct;
        }

        /// <summary>
        /// Returns the input brush unchanged if it or either key is null, and Pink otherwise.
        /// </summary>
        protected Brush GetLockReferenceSignalingBrush(Brush br, object keySrc, object keyTgt)
        {
            if ((br == null) || keySrc == null || keyTgt == null)
            {
                return br;
            }

            return BriveVik.Drawing.Brushes.Pink;
        }

        private void DrawByRootPoints(DrawArgs drawArgs)
        {
            // Nothing is drawn when the default style is invisible.
            if (!DefaultStyle.IsVisible())
                return;

            var dp = new _DrawNormal(this, drawArgs);
            var fillstyle = DefaultStyle as FillTypeOnlyStyle;

            var fillStyles = FillTypeOnlyStyle.Styles.Brushed;

            // The fill style's Style is set to 0 while brushes are requested and then set back, so
            // the style object ends unchanged.
            if (fillstyle != null)
            {
                fillStyles = fillstyle.Style;
                fillstyle.Style = 0;
            }

            dp.brushes = this.RequestBrushes(drawArgs);

            if (fillstyle != null)
            {
                fillstyle.Style = fillStyles;
            }

            // The controller needs its parent, brushes and multi-brush properties in place before
            // the loop invokes DrawNormal.
            TraceHelper.Assert(dp.parent == this);
            dp.SetMultiBrushProperties();
            DrawRootPoints(drawArgs, dp.DrawNormal);
        }

        /// <summary>
        /// main drawing method
        /// </summary>
        public override void Draw(DrawArgs drawArgs)
        {
            // The clip decision is recomputed from the current scale on every draw, and the
            // styling context is stored. Multi-assignment references draw per root point;
            // everything else uses base point drawing.
            SetClipAtDistrictArea(drawArgs);
            LastStylingContext = drawArgs.StylingContext;
            if (this.Structure != null && this.Structure.Reference != null && this.Structure.Reference.UseMultiAssignment)
            {
                this.DrawByRootPoints(drawArgs);
            }
            else
            {
                base.Draw(drawArgs);
            }
        }

        #region ISperrungPainter Members

        /// <summary>
        /// The lock pass turns district clipping off, and this stays in effect until the next Draw
        /// recomputes it.
        /// </summary>
        protected void DoDrawZuordnungssperrung(DrawSperrungArgs args)
        {
            var d = new _ZuordnungssperreDraw();
            d.Layer = this;
            d.DrawArgs = args;

            SetClipAtDistrictArea(false);
            DrawRootPoints(args, d.CallbackDrawZuordnungssperre);
        }

        /// <summary>
        /// Every lock part except assignment locks is delegated to a temporary AggregationAreaLayer
        /// sharing this structure, with brushes, pen and flags copied into new args.
        /// </summary>
        public void DrawSperrungOhneZuordnungssperrung(DrawSperrungArgs args)
        {
            var al = new AggregationAreaLayer();
            al.Structure = this.Structure;

            var argNoZs = new DrawSperrungArgs(args.Graphics, args.StylingContext);
            argNoZs.UniformSperrungBrush = args.UniformSperrungBrush;
            argNoZs.ZusatzSperrungBrush = args.ZusatzSperrungBrush;
            argNoZs.ZusatzSperrungPen = args.ZusatzSperrungPen;
            argNoZs.HasZusatzSperrung = args.HasZusatzSperrung;
            argNoZs.DrawParts = args.DrawParts & ~DrawSperrungParts.Zuordnungssperrung;
            al.DrawSperrung(argNoZs);
        }

        /// <summary>
        /// Assignment locks are drawn first and only when requested; the remaining lock parts
        /// follow in every case.
        /// </summary>
        public void DrawSperrung(DrawSperrungArgs args)
        {
            if (args.DoDrawPart(DrawSperrungParts.Zuordnungssperrung))
            {
                DoDrawZuordnungssperrung(args);
            }

            DrawSperrungOhneZuordnungssperrung(args);
        }

        #endregion

        protected override ArrayList GetPickedKeys(PickArgs pickArgs)
        {
            // Without a structure, the base picking runs.
            if (Structure == null)
            {
                return base.GetPickedKeys(pickArgs);
            }
            var fpt = this.Reproject(pickArgs.Point);
            var elements = Structure.RootLayer.Elements;
            var fToler = pickArgs.Toleranz;

            // The search radius is the reprojected distance from the pick point to a point one
            // symbol width to its right; for example, a screen width of 8 that reprojects to 2 map
            // units gives a radius of 2.
            var fptNachbar = this.Reproject(
                new PointF(pickArgs.Point.X + GetScaleAdaptedDefaultStyleWidth(pickArgs.StylingContext),
                    pickArgs.Point.Y));

            var fShipErrandStar = fptNachbar.DistanceTo(fpt);

            // begin effizient processing
            var efElements = Structure.RootLayer as IGetElementsInSupport;
            // When the root layer supports efficient queries, only elements in a square of side
            // equal to the radius around the point are checked, not every root element.
            if ((efElements != null) && (efElements.EfficientGetInSupported))
            {
                var rect = new RectangleF(fpt, SizeF.Empty);
                rect.Inflate(fShipErrandStar/2, fShipErrandStar/2);
                var era = new ElementsInRectArgs(rect, pickArgs.MeasurementGraphicsSource, pickArgs.StylingContext,
                    pickArgs.IgnoreVisibility, pickArgs.Toleranz);

                elements = efElements.GetIn(era);
            }
            // end effizient processing

            var lst_ret = new ArrayList();

            var fDist = fShipErrandStar;

            // Each root element within the radius adds its aggregation keys whose area shape
            // contains the pick point, without duplicates; a key whose area misses the point is
            // not picked.
            foreach (ILayerElement el in elements)
            {
                var d = Math.Sqrt(Math.Pow(fpt.X - el.RepresentativePoint.X, 2) +
                                  Math.Pow(fpt.Y - el.RepresentativePoint.Y, 2));

                if (d < fDist)
                {
                    foreach (Object key in AggregationStructure.GetAggregationKeys(Structure, el.Key))
                    {
                        var bAppend = !lst_ret.Contains(key);
                        bAppend &= Structure.GetAreaShape(key).Contains(fpt);
                        if (bAppend)
                        {
                            lst_ret.Add(key);
                        }
                    }
                }
            }

            return lst_ret;
        }

        #region XmlPersistable Members

        public override void ReadXml(XmlReader reader)
        {
            // The current field value serves as the default when the attribute is absent; base
            // content is then read as child elements, and writing mirrors this order.
            var readHelper = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);
            m_bDoClipAtDistrictArea = readHelper.GetAttribute("DoClipAtDistrictArea", m_bDoClipAtDistrictArea);

            readHelper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var writeHelper = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);
            writeHelper.WriteAttributeString("DoClipAtDistrictArea", m_bDoClipAtDistrictArea);

            writeHelper.WriteBaseClass(base.WriteXml);
        }

        #endregion

        /// <summary>
        /// Fully visible and invisible mask states decide at once; only partly visible elements
        /// fall back to the base point test.
        /// </summary>
        protected override bool IsPointVisible(object key, PointF fpt)
        {
            if (Mask == null || Mask.IsInfinite)
            {
                return true;
            }

            var isElementInMask = IsElementInMask(Structure, Mask, key);
            if (isElementInMask == ElementPartiallyVisibleStates.CompleteVisible)
                return true;
            if (isElementInMask == ElementPartiallyVisibleStates.Invisible)
                return false;

            return base.IsPointVisible(key, fpt);
        }

        #region IMaskProvider members

        public IMask GetMask(IEnumerable enumObjects)
        {
            return InternalGetMask(enumObjects);
        }

        #endregion
    }
}
