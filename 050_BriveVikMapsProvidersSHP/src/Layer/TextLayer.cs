using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;

using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.SpecialSupports;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Providers.SHP.Element;
using BriveVik.Maps.Providers.SHP.Internal;
using BriveVik.Maps.Providers.SHP.Layer.Special;
using BriveVik.OGRWrapper;

using FeatureInfos = BriveVik.OGRWrapper.FeatureInfos;
using Mirroring = BriveVik.Common.Graphics.Transformation.Mirroring;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.SHP.Layer
{
    /// <summary>
    /// Beschriftung der Elemente einer Geodatei. Jedes Label steht am Ankerpunkt seines Elements
    /// (Repräsentativpunkt, bei Linien Positionen entlang der Linie) und wird mit seinem Text-Stil
    /// gezeichnet. Beim Zeichnen werden Labels, die ein schon gezeichnetes Label überdecken würden,
    /// ausgelassen; vom Anwender verschobene Labels werden immer gezeichnet und haben Vorrang.
    /// </summary>
    [DefaultResourceClass(typeof(Layer_Resources))]
    [DebuggerDisplay("ToString={ToString()}, Type={GetType().FullName}")]
    public class TextLayer : ShpLogicalLayer, ILogicalAreatextLayer
    {
        /// <summary>
        /// Where and how one label was drawn last time.
        /// </summary>
        private class PlacedText
        {
            public PointF Location { get; set; }
            public float Angle { get; set; }
            public AnchorStyles? Anchor { get; set; }
            public RectangleF Bounds { get; set; }
        }

        /// <summary>
        /// A label the user has moved: its location and angle, kept by element key.
        /// </summary>
        private class MovedText
        {
            public PointF Location { get; set; }
            public float Angle { get; set; }
        }

        private Dictionary<FeatureID, PlacedText> m_placedTexts = new Dictionary<FeatureID, PlacedText>();
        private readonly Dictionary<string, MovedText> m_movedTexts = new Dictionary<string, MovedText>();
        private RectangleF m_lastVisibleArea = RectangleF.Empty;
        private int m_maxTextLength = 10;
        private AreaTextPaintHandler m_areaTextPaint;

        static TextLayer()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(TextLayer));
        }

        public TextLayer()
            : this(InitializationData.Empty) { }

        public TextLayer(InitializationData initializationData)
            : base(initializationData)
        {
            LayerCaptionPostfix = Layer_Resources.Beschriftungen;
            m_bezeichnungSingular = Layer_Resources.Beschriftung;
        }

        #region Eigenschaften

        /// <summary>
        /// Bezieht die Ausdehnung der Texte in die Ausdehnung des Layers ein (siehe
        /// GetParentPlacement der abgeleiteten Layer).
        /// </summary>
        public bool RespectTextsForParentPlacement { get; set; } = true;

        /// <summary>
        /// Lets the owner replace the text of single labels.
        /// </summary>
        public AreaTextPaintHandler AreaTextPaint
        {
            get { return m_areaTextPaint; }
            set { m_areaTextPaint = value; }
        }

        public override Type ElementType => typeof(TextElement);

        #endregion

        #region ShpLogicalLayer

        protected override StyleTypes GetSupportedStyleTypes()
        {
            return StyleTypes.Text;
        }

        protected override ILayerElement CreateElement(FeatureID fid)
        {
            return new TextElement(this, fid);
        }

        protected override void OnReleaseTemporaryObjects()
        {
            base.OnReleaseTemporaryObjects();
            m_placedTexts = new Dictionary<FeatureID, PlacedText>();
        }

        protected override void OnStylingChanged()
        {
            base.OnStylingChanged();
            m_placedTexts = new Dictionary<FeatureID, PlacedText>();
        }

        protected override FeatureIDCollection QueryFeaturesAt(PointF fpt, IStylingContext displayContext, float tolerance)
        {
            var result = new FeatureIDCollection();
            IStylingContext context = displayContext ?? GetLastDisplayContext();

            RectangleF rtQuery = GetQueryFeaturesAtRect(fpt, context);
            if (rtQuery.IsEmpty)
                return result;

            // A label is hit when its drawn (or measured) bounds, grown by the tolerance, contain
            // the point.
            foreach (FeatureID fid in base.QueryFeaturesIn(rtQuery, context))
            {
                RectangleF bounds = GetOutputBounds(context, fid);
                if (bounds.IsEmpty)
                    continue;
                bounds.Inflate(tolerance, tolerance);
                if (bounds.Contains(fpt))
                    result.Add(fid);
            }
            return result;
        }

        protected override FeatureIDCollection QueryFeaturesIn(RectangleF rt, IStylingContext stylingContext)
        {
            var result = new FeatureIDCollection();
            IStylingContext context = stylingContext ?? GetLastDisplayContext();

            // The anchors of labels reaching into the rectangle lie at most one text extent away.
            SizeF extent = GetMaxTextExtend(null, context);
            RectangleF rtQuery = rt;
            rtQuery.Inflate(extent.Width, extent.Height);

            foreach (FeatureID fid in base.QueryFeaturesIn(rtQuery, context))
            {
                RectangleF bounds = GetOutputBounds(context, fid);
                if (!bounds.IsEmpty && bounds.IntersectsWith(rt))
                    result.Add(fid);
            }
            return result;
        }

        #endregion

        #region Nachbarlayer

        /// <summary>
        /// Layer whose geometry gives the anchor points, or null when the text layer's own
        /// geometry is used.
        /// </summary>
        protected virtual ShpLogicalLayer InternalGetGeometryLayer()
        {
            return null;
        }

        internal ShpLogicalLayer GetGeometryLayer()
        {
            return InternalGetGeometryLayer() ?? this;
        }

        /// <summary>
        /// Area layer inside whose elements the labels may be moved freely; null for no restriction.
        /// </summary>
        protected virtual PolygonLayer InternalGetCompatibleAreaLayer()
        {
            return null;
        }

        internal PolygonLayer GetCompatibleAreaLayer()
        {
            return InternalGetCompatibleAreaLayer();
        }

        #endregion

        #region Texte

        /// <summary>
        /// The text of the label: the text of the style, else the default label of the element.
        /// An <see cref="AreaTextPaint"/> handler may replace it.
        /// </summary>
        public string GetEffectiveText(FeatureInfos featureInfos, IStyle style)
        {
            if (featureInfos == null)
                return string.Empty;

            string text = (style as ITextContentProvider)?.Text;
            if (text == null)
                text = GetDefaultBeschriftung(featureInfos);

            if (m_areaTextPaint != null)
            {
                FeatureID fid = featureInfos.FID;
                var args = new AreaTextPaintEventArgs(() => EvolvingIndex?.FIDToKey(fid)?.ToString(),
                                                      () => EvolvingIndex?.FIDToIndex(fid) ?? uint.MaxValue);
                args.Text = text;
                if (!m_areaTextPaint(this, args))
                    return string.Empty;
                text = args.Text;
            }

            return text ?? string.Empty;
        }

        /// <summary>
        /// Largest size a label can take, in layer coordinates. Without feature infos the styles
        /// of all features at the scale count. The width assumes the longest text of the last
        /// drawing (at least 10 characters) at half a font size per character.
        /// </summary>
        protected SizeF GetMaxTextExtend(FeatureInfos featureInfos, IStylingContext displayContext)
        {
            if (displayContext == null)
                return SizeF.Empty;

            double mapScale = displayContext.GetMapScale();
            IEnumerable<IStyle> styles = featureInfos != null ? GetStyles(mapScale, featureInfos) : GetStyles(mapScale, false);

            float fontSize = 0;
            foreach (ITextualStyle style in styles.OfType<ITextualStyle>())
            {
                if (style.Font == null)
                    continue;
                fontSize = Math.Max(fontSize, ToLayerCoordinates(style.Font.Size, style.Unit, displayContext));
            }

            return new SizeF(fontSize * 0.6f * Math.Max(10, m_maxTextLength), fontSize * 1.2f);
        }

        #endregion

        #region Platzierung

        private string GetKeyString(FeatureID fid)
        {
            return EvolvingIndex?.FIDToKey(fid)?.ToString();
        }

        private MovedText GetMovedText(FeatureID fid)
        {
            string key = GetKeyString(fid);
            if (key != null && m_movedTexts.TryGetValue(key, out MovedText moved))
                return moved;
            return null;
        }

        /// <summary>
        /// The positions a label of the feature may take: the moved position when the user moved
        /// it, else the default placements. With useVisibleArea the default placements are asked
        /// for the area of the last drawing, else for the extent of the layer.
        /// </summary>
        public IEnumerable<LabelPosition> GetPlacements(FeatureInfos featureInfos, ITextualStyle style, IStylingContext stylingContext, bool useVisibleArea)
        {
            if (featureInfos == null)
                return Enumerable.Empty<LabelPosition>();

            MovedText moved = GetMovedText(featureInfos.FID);
            if (moved != null)
                return new[] { new LabelPosition(moved.Location, moved.Angle) };

            RectangleF extent = useVisibleArea && !m_lastVisibleArea.IsEmpty
                ? m_lastVisibleArea
                : GetGeometryLayer().OgrLayer.GetExtents();

            var args = new RequestPlacementsArgs(featureInfos, style, stylingContext, extent);
            return GetDefaultPlacements(args).ToList();
        }

        /// <summary>
        /// Lines with linear placement options are labelled along the line; everything else gets
        /// one label at the representative point of the geometry.
        /// </summary>
        protected virtual IEnumerable<LabelPosition> GetDefaultPlacements(RequestPlacementsArgs args)
        {
            var result = new List<LabelPosition>();
            FeatureInfos fi = args.FeatureInfos;
            if (fi == null)
                return result;

            using (var geometry = fi.CreateGeometry() ?? OgrLayer.CreateGeometry(fi.FID))
            {
                if (geometry == null)
                    return result;

                bool linear = (fi.FeatureType & FeatureType.Polyline) != 0;
                LinearPlacementOptions linearOptions = (args.UsedStyle as ILinearPlacementOptionsProvider)?.GetLabelPlacementOptions();

                if (linear && linearOptions != null)
                {
                    var placementArgs = new LabelPlacementArgs(linearOptions)
                    {
                        Style = args.UsedStyle,
                        StylingContext = args.StylingContext,
                        TextLength = GetEffectiveText(fi, args.UsedStyle).Length
                    };
                    using (var outline = GeometryHelper.GetOutline(geometry))
                    {
                        result.AddRange(new LinearLabelPlacement().GetPlacements(placementArgs, outline, 0));
                    }
                    return result;
                }

                PointF pt = GetGeometryLayer().ExternalGetGeometryRepresentativePoint(fi.FID);
                if (pt.IsEmpty)
                    pt = GeometryHelper.GetRepresentativePoint(geometry);
                if (pt.IsEmpty)
                    return result;

                // Areas hand their longest outline along, so derived layers can move the label
                // inside the area.
                IEnumerable<PointF> line = null;
                if ((fi.FeatureType & (FeatureType.Polygon | FeatureType.MultiPolygon)) != 0)
                {
                    using (var outline = GeometryHelper.GetOutline(geometry))
                    {
                        line = outline.Polylines.OrderByDescending(_pl => _pl.Length).FirstOrDefault()?.Points?.ToArray();
                    }
                }
                result.Add(new LabelPosition(pt, 0, line));
            }
            return result;
        }

        /// <summary>
        /// Extent of the layer; see the derived layers for the share of the texts.
        /// </summary>
        protected override RectangleF GetParentPlacement(IStylingContext displayContext)
        {
            return base.GetParentPlacement(displayContext);
        }

        /// <summary>
        /// Area around a point in which the anchors of the labels covering the point lie: the
        /// largest text extent on each side. Empty without a styling context.
        /// </summary>
        protected virtual RectangleF GetQueryFeaturesAtRect(PointF fpt, IStylingContext stylingContext)
        {
            if (stylingContext == null)
                return RectangleF.Empty;

            SizeF extent = GetMaxTextExtend(null, stylingContext);
            return RectangleF.CreateCenteredOn(fpt, extent.Width * 2, extent.Height * 2);
        }

        /// <summary>
        /// Called once per drawing, before the anchors of the labels are asked for.
        /// </summary>
        protected virtual void BeginGetAnchorStyles(IGraphics debugGraphics)
        {
        }

        /// <summary>
        /// Anchor of a label at its position: the default anchor of the point label options, else
        /// the alignment of the style; null keeps the alignment of the style as it is.
        /// </summary>
        protected virtual AnchorStyles? GetAnchorStyle(AnchorStyleArgs anchorStyleArgs)
        {
            if (anchorStyleArgs.UsedStyle is IPointLabelPlacementOptionsProvider provider
                && provider.GetLabelPlacementOptions() is PointLabelPlacementOptions options)
            {
                return options.DefaultAnchor;
            }

            if (anchorStyleArgs.UsedStyle is BasicTextualStyle2 bts)
                return ToAnchor(bts.HorizontalAlignment, bts.VerticalAlignment);

            return null;
        }

        protected internal virtual AnchorStyles? GetLastUsedAnchorStyle(FeatureID featureId, ITextualStyle style)
        {
            if (featureId != null && m_placedTexts.TryGetValue(featureId, out PlacedText placed))
                return placed.Anchor;
            return null;
        }

        /// <summary>
        /// Whether the label may be moved or reset by the user.
        /// </summary>
        protected virtual bool AllowReplacement(FeatureID featureID, IStyle style)
        {
            return true;
        }

        internal bool AllowReplacement(FeatureID featureID)
        {
            if (featureID == null || GetKeyString(featureID) == null)
                return false;

            FeatureInfos fi = OgrLayer.GetFeatureInfos(featureID, RequiredFeatureInfos.All);
            IStyle style = fi == null ? null : GetStyles(LastScale, fi).OfType<ITextualStyle>().FirstOrDefault();
            return AllowReplacement(featureID, style);
        }

        /// <summary>
        /// Labels left out for lack of room are outlined in red when true.
        /// </summary>
        protected virtual bool DebugShowSkippedTexts()
        {
            return false;
        }

        /// <summary>
        /// Position of the label: where it was moved to, else where it was drawn, else its first
        /// default placement.
        /// </summary>
        internal PointF GetTextPoint(FeatureID fid)
        {
            MovedText moved = GetMovedText(fid);
            if (moved != null)
                return moved.Location;

            if (fid != null && m_placedTexts.TryGetValue(fid, out PlacedText placed))
                return placed.Location;

            FeatureInfos fi = OgrLayer.GetFeatureInfos(fid, RequiredFeatureInfos.All);
            if (fi == null)
                return PointF.Empty;

            IStylingContext context = GetLastDisplayContext();
            ITextualStyle style = GetStyles(context, fi).OfType<ITextualStyle>().FirstOrDefault();
            return GetPlacements(fi, style, context, false).Select(_lp => _lp.Position).FirstOrDefault(PointF.Empty);
        }

        internal float GetTextAngle(FeatureID fid)
        {
            MovedText moved = GetMovedText(fid);
            if (moved != null)
                return moved.Angle;

            if (fid != null && m_placedTexts.TryGetValue(fid, out PlacedText placed))
                return placed.Angle;
            return 0;
        }

        /// <summary>
        /// Bounds of the label without its rotation: those of the last drawing, else measured at
        /// its current position.
        /// </summary>
        internal RectangleF GetOutputBounds(IStylingContext stylingContext, FeatureID fid)
        {
            if (fid == null)
                return RectangleF.Empty;

            if (m_placedTexts.TryGetValue(fid, out PlacedText placed))
                return placed.Bounds;

            IStylingContext context = stylingContext ?? GetLastDisplayContext();
            FeatureInfos fi = OgrLayer.GetFeatureInfos(fid, RequiredFeatureInfos.All);
            if (fi == null)
                return RectangleF.Empty;

            ITextualStyle style = GetStyles(context, fi).OfType<ITextualStyle>().FirstOrDefault();
            if (style == null)
                return RectangleF.Empty;

            string text = GetEffectiveText(fi, style);
            if (string.IsNullOrEmpty(text))
                return RectangleF.Empty;

            LabelPosition lp = GetPlacements(fi, style, context, false).FirstOrDefault();
            if (lp == null)
                return RectangleF.Empty;

            using (MeasurementGraphicsAccess access = new MeasurementGraphicsAccess())
            {
                AnchorStyles? anchor = GetLastUsedAnchorStyle(fid, style)
                                       ?? GetAnchorStyle(new AnchorStyleArgs(fid, style, text, lp, context, null));
                GetAlignments(style, anchor, out StringAlignment ha, out StringAlignment va);
                PointF location = GetDisplacedLocation(lp, anchor, ha, va);
                SizeF size = context.MeasureString(access.Graphics, text, style.Font, style.Unit);
                return GetTextBounds(location, size, ha, va);
            }
        }

        /// <summary>
        /// Moves the label by dx, dy (layer coordinates). The new position is kept by element key
        /// and saved with the layer.
        /// </summary>
        internal void Move(FeatureID fid, float dx, float dy)
        {
            string key = GetKeyString(fid);
            if (key == null)
                throw new InvalidOperationException("Das Element hat keinen Schlüssel.");

            PointF pt = GetTextPoint(fid);
            float angle = GetTextAngle(fid);
            var newLocation = new PointF(pt.X + dx, pt.Y + dy);
            m_movedTexts[key] = new MovedText { Location = newLocation, Angle = angle };

            if (m_placedTexts.TryGetValue(fid, out PlacedText placed))
            {
                RectangleF bounds = placed.Bounds;
                bounds.Offset(dx, dy);
                placed.Bounds = bounds;
                placed.Location = new PointF(placed.Location.X + dx, placed.Location.Y + dy);
            }

            RaiseComponentPropertyChanged("TextPositions", pt, newLocation);
        }

        /// <summary>
        /// Puts a moved label back to its default placement.
        /// </summary>
        internal void ResetPosition(FeatureID fid)
        {
            string key = GetKeyString(fid);
            if (key == null || !m_movedTexts.Remove(key))
                return;

            m_placedTexts.Remove(fid);
            RaiseComponentPropertyChanged("TextPositions", null, null);
        }

        #endregion

        #region Zeichnen

        protected virtual void BeginDraw()
        {
        }

        protected virtual void EndDraw()
        {
        }

        protected override void InternalDraw(DrawArgs dh)
        {
            IGraphics g = dh.Graphics;
            IStylingContext context = dh.StylingContext;
            LastScale = context.GetMapScale();

            if (!PretestHasSylesAtZoom(LastScale, true))
                return;

            BeginDraw();
            var placedTexts = new Dictionary<FeatureID, PlacedText>();
            try
            {
                EnsurePrefilledIndex();

                RectangleF clip = g.ClipBounds;
                m_lastVisibleArea = clip;

                SizeF maxExtent = GetMaxTextExtend(null, context);
                RectangleF query = clip;
                query.Inflate(maxExtent.Width, maxExtent.Height);

                BeginGetAnchorStyles(g);

                // Moved labels come first, so they always get their place; the others follow in
                // the order of the source.
                var candidates = new List<FeatureInfos>();
                var movedCandidates = new List<FeatureInfos>();
                OgrLayer.ForEachFeatureIn(query, RequiredFeatureInfos.All, _featureInfo =>
                {
                    FeatureID fid = _featureInfo.FID;
                    if (ElementFilter != null)
                    {
                        if (!HitsFilter(fid))
                            return FeatureOperationResult.ReadNextFeature;
                    }
                    else
                    {
                        EvolvingIndex?.AppendEntry(fid);
                    }

                    if (GetMovedText(fid) != null)
                        movedCandidates.Add(_featureInfo);
                    else
                        candidates.Add(_featureInfo);
                    return FeatureOperationResult.ReadNextFeature;
                });

                ApplyMask(g, context);
                try
                {
                    var occupied = new List<RectangleF>();
                    bool showSkipped = DebugShowSkippedTexts();
                    int maxTextLength = 0;

                    foreach (FeatureInfos fi in movedCandidates.Concat(candidates))
                    {
                        bool moved = GetMovedText(fi.FID) != null;
                        foreach (ITextualStyle style in GetStyles(context, fi).OfType<ITextualStyle>())
                        {
                            if (!IsVisibleScaleDependent(context, style))
                                continue;

                            string text = GetEffectiveText(fi, style);
                            if (string.IsNullOrEmpty(text))
                                continue;
                            maxTextLength = Math.Max(maxTextLength, text.Length);

                            foreach (LabelPosition lp in GetPlacements(fi, style, context, true))
                            {
                                AnchorStyles? anchor = GetAnchorStyle(new AnchorStyleArgs(fi.FID, style, text, lp, context, g));
                                GetAlignments(style, anchor, out StringAlignment ha, out StringAlignment va);
                                PointF location = GetDisplacedLocation(lp, anchor, ha, va);
                                float angle = NormalizeAngle(lp.Angle);
                                SizeF size = context.MeasureString(g, text, style.Font, style.Unit);
                                RectangleF bounds = GetTextBounds(location, size, ha, va);
                                RectangleF cover = GetRotatedBounds(bounds, location, angle);

                                if (!moved && occupied.Any(_rt => _rt.IntersectsWith(cover)))
                                {
                                    if (showSkipped)
                                    {
                                        using (var pen = new Pen(Color.Red, 0))
                                            g.DrawRectangle(pen, cover.X, cover.Y, cover.Width, cover.Height);
                                    }
                                    continue;
                                }

                                occupied.Add(cover);
                                DrawText(g, context, style, text, location, angle, ha, va);

                                if (!placedTexts.ContainsKey(fi.FID))
                                {
                                    placedTexts[fi.FID] = new PlacedText
                                    {
                                        Location = location,
                                        Angle = angle,
                                        Anchor = anchor,
                                        Bounds = bounds
                                    };
                                }
                            }
                        }
                    }

                    if (maxTextLength > 0)
                        m_maxTextLength = maxTextLength;
                }
                finally
                {
                    RemoveMask(g);
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
            finally
            {
                m_placedTexts = placedTexts;
                EndDraw();
            }
        }

        /// <summary>
        /// Draws or measures a text with the given style at location (for texts of other sources
        /// drawn in the style of this layer). Returns the bounds of the text.
        /// </summary>
        internal RectangleF DrawWithStyleImpl(DrawWithStyleArgs e, BasicTextualStyle2 style, string text, PointF location, bool noDraw, StringFormat stringFormat)
        {
            if (style == null || string.IsNullOrEmpty(text))
                return RectangleF.Empty;

            IStylingContext context = e.StylingContext ?? GetLastDisplayContext();
            StringAlignment ha = stringFormat?.Alignment ?? style.HorizontalAlignment;
            StringAlignment va = stringFormat?.LineAlignment ?? style.VerticalAlignment;

            RectangleF bounds;
            if (e.Graphics != null)
            {
                bounds = GetTextBounds(location, context.MeasureString(e.Graphics, text, style.Font, style.Unit), ha, va);
                if (!noDraw)
                    DrawText(e.Graphics, context, style, text, location, 0, ha, va);
            }
            else
            {
                using (MeasurementGraphicsAccess access = new MeasurementGraphicsAccess())
                {
                    bounds = GetTextBounds(location, context.MeasureString(access.Graphics, text, style.Font, style.Unit), ha, va);
                }
            }
            return bounds;
        }

        /// <summary>
        /// Draws the text mirrored about its location (the layer's y axis points up) and turned by
        /// angle (degrees, counter-clockwise in layer coordinates).
        /// </summary>
        private static void DrawText(IGraphics g, IStylingContext context, ITextualStyle style, string text, PointF location, float angle, StringAlignment ha, StringAlignment va)
        {
            var mirroring = new Mirroring();
            mirroring.BeginMirror(g, location);
            try
            {
                if (angle != 0)
                {
                    var m = g.Transform;
                    m.RotateAt(-angle, location);
                    g.Transform = m;
                }

                if (style is ITextualStyleDrawSupport drawSupport)
                {
                    var args = new TextualStyleDrawArgs(g, text, location)
                    {
                        StylingContext = context,
                        OverrideHorizontalAlignment = ha,
                        OverrideVerticalAlignment = va,
                        OffsetRectByAlignment = true
                    };
                    drawSupport.DrawString(args);
                }
                else
                {
                    using (var font = style.Font.GetWithNewSize(context.ToOutputSize(style.Font.Size, style.Unit), GraphicsUnit.World))
                    using (var sf = (StringFormat)StringFormat.GenericTypographic.Clone())
                    {
                        sf.Alignment = ha;
                        sf.LineAlignment = va;
                        g.DrawString(text, font, style.Brush, location, sf);
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
            finally
            {
                mirroring.EndMirror(g);
            }
        }

        #endregion

        #region Hilfsfunktionen

        private static AnchorStyles ToAnchor(StringAlignment horizontal, StringAlignment vertical)
        {
            AnchorStyles anchor = AnchorStyles.None;
            if (horizontal == StringAlignment.Near)
                anchor |= AnchorStyles.Left;
            else if (horizontal == StringAlignment.Far)
                anchor |= AnchorStyles.Right;
            if (vertical == StringAlignment.Near)
                anchor |= AnchorStyles.Top;
            else if (vertical == StringAlignment.Far)
                anchor |= AnchorStyles.Bottom;
            return anchor;
        }

        /// <summary>
        /// Alignment of the text at its location: from the anchor (Left/Right, Top/Bottom; None
        /// centres), else from the style.
        /// </summary>
        private static void GetAlignments(ITextualStyle style, AnchorStyles? anchor, out StringAlignment ha, out StringAlignment va)
        {
            if (anchor.HasValue)
            {
                AnchorStyles a = anchor.Value;
                ha = (a & AnchorStyles.Left) != 0 ? StringAlignment.Near
                    : (a & AnchorStyles.Right) != 0 ? StringAlignment.Far
                    : StringAlignment.Center;
                va = (a & (AnchorStyles.Top | AnchorStyles.Below)) != 0 ? StringAlignment.Near
                    : (a & (AnchorStyles.Bottom | AnchorStyles.Above)) != 0 ? StringAlignment.Far
                    : StringAlignment.Center;
                return;
            }

            if (style is BasicTextualStyle2 bts)
            {
                ha = bts.HorizontalAlignment;
                va = bts.VerticalAlignment;
                return;
            }

            ha = StringAlignment.Center;
            va = StringAlignment.Center;
        }

        /// <summary>
        /// Moves the location away from the anchor point by half the displacement of the
        /// placement, towards the side the text extends to.
        /// </summary>
        private static PointF GetDisplacedLocation(LabelPosition lp, AnchorStyles? anchor, StringAlignment ha, StringAlignment va)
        {
            PointF location = lp.Position;
            SizeF d = lp.Displacement;
            if (d.IsEmpty || !anchor.HasValue)
                return location;

            float dx = ha == StringAlignment.Near ? d.Width / 2 : ha == StringAlignment.Far ? -d.Width / 2 : 0;
            // Layer coordinates point up: a text hanging down from its location moves down.
            float dy = va == StringAlignment.Near ? -d.Height / 2 : va == StringAlignment.Far ? d.Height / 2 : 0;
            return new PointF(location.X + dx, location.Y + dy);
        }

        /// <summary>
        /// Bounds of a text of the size drawn at location with the alignment, in layer coordinates
        /// (y up; vertical Near means the text hangs down from the location).
        /// </summary>
        private static RectangleF GetTextBounds(PointF location, SizeF size, StringAlignment ha, StringAlignment va)
        {
            float x = ha == StringAlignment.Near ? location.X
                : ha == StringAlignment.Far ? location.X - size.Width
                : location.X - size.Width / 2;
            float y = va == StringAlignment.Near ? location.Y - size.Height
                : va == StringAlignment.Far ? location.Y
                : location.Y - size.Height / 2;
            return new RectangleF(x, y, size.Width, size.Height);
        }

        private static RectangleF GetRotatedBounds(RectangleF bounds, PointF pivot, float angle)
        {
            if (angle == 0)
                return bounds;

            var m = new BriveVik.Drawing.Drawing2D.Matrix();
            m.RotateAt(angle, pivot);
            PointF[] corners =
            {
                new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top),
                new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom)
            };
            m.TransformPoints(corners);
            float minX = corners.Min(_p => _p.X), maxX = corners.Max(_p => _p.X);
            float minY = corners.Min(_p => _p.Y), maxY = corners.Max(_p => _p.Y);
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Keeps texts upright: angles are brought into (-90, 90].
        /// </summary>
        private static float NormalizeAngle(float angle)
        {
            angle %= 360;
            if (angle > 180)
                angle -= 360;
            else if (angle <= -180)
                angle += 360;
            if (angle > 90)
                angle -= 180;
            else if (angle <= -90)
                angle += 180;
            return angle;
        }

        #endregion

        #region XML

        public override void ReadXml(XmlReader reader)
        {
            var xContext = new LTXmlReaderHelper(reader);
            RespectTextsForParentPlacement = xContext.GetAttribute("RespectTextsForParentPlacement", true);
            xContext.ReadElements(base.ReadXml);

            m_movedTexts.Clear();
            var keys = xContext.ReadStringEnumerable("MovedTextKeys", null)?.ToArray();
            var xs = xContext.ReadDoubleEnumerable("MovedTextX", null)?.ToArray();
            var ys = xContext.ReadDoubleEnumerable("MovedTextY", null)?.ToArray();
            var angles = xContext.ReadDoubleEnumerable("MovedTextAngle", null)?.ToArray();
            if (keys != null && xs != null && ys != null)
            {
                for (int i = 0; i < keys.Length && i < xs.Length && i < ys.Length; i++)
                {
                    float angle = angles != null && i < angles.Length ? (float)angles[i] : 0;
                    m_movedTexts[keys[i]] = new MovedText { Location = new PointF((float)xs[i], (float)ys[i]), Angle = angle };
                }
            }

            UpgradeOldStyleLtStyle(xContext, "DefStyle");
        }

        public override void WriteXml(XmlWriter writer)
        {
            var xContext = new LTXmlWriterHelper(writer);
            if (!RespectTextsForParentPlacement)
                xContext.WriteAttributeString("RespectTextsForParentPlacement", RespectTextsForParentPlacement);
            xContext.WriteBaseClass(base.WriteXml);

            if (m_movedTexts.Count > 0)
            {
                var entries = m_movedTexts.ToList();
                xContext.WriteStringEnumerable("MovedTextKeys", entries.Select(_e => _e.Key));
                xContext.WriteDoubleEnumerable("MovedTextX", entries.Select(_e => (double)_e.Value.Location.X));
                xContext.WriteDoubleEnumerable("MovedTextY", entries.Select(_e => (double)_e.Value.Location.Y));
                xContext.WriteDoubleEnumerable("MovedTextAngle", entries.Select(_e => (double)_e.Value.Angle));
            }
        }

        #endregion

        #region ICloneable

        public override object Clone()
        {
            var clone = (TextLayer)base.Clone();
            clone.RespectTextsForParentPlacement = RespectTextsForParentPlacement;
            foreach (var entry in m_movedTexts)
                clone.m_movedTexts[entry.Key] = new MovedText { Location = entry.Value.Location, Angle = entry.Value.Angle };
            return clone;
        }

        #endregion
    }
}
