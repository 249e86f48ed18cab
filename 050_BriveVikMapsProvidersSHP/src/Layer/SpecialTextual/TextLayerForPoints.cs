/*
 * Labels point features that belong to the same-family point layer found among nearby layers, and
 * can resolve label collisions. When a style asks for conflict resolution, anchors come from one
 * DeterministicPointLabelPlacement. BeginGetAnchorStyles first loads the point markers' covered
 * areas into it as fixed obstacles, GetAnchorStyle then asks it for an anchor per feature from a
 * rough text size, and GetLastUsedAnchorStyle reads anchors back from it. Default placements are
 * pushed away from the point by the largest marker size plus the label distance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BriveVik.Common;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Providers.SHP.Layer.Special;
using BriveVik.OGRWrapper.Geometries;
using JetBrains.Annotations;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.SHP.Layer.SpecialTextual;

[DefaultResourceClass(typeof(Layer_Resources))]
[DebuggerDisplay("ToString={ToString()}, Type={GetType().FullName}")]
public class TextLayerForPoints : TextLayer, ICompoundContextDependent
{
    private static readonly StringFormat s_sfMeasure;

    /// <summary>
    /// When true, a debug graphics surface is handed to the placement engine for a single call and
    /// detached again right after.
    /// </summary>
    private static bool ShowPlacementDebugGraphics;

    static TextLayerForPoints()
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(TextLayerForPoints));
        // The format is cloned before LineLimit is added, so the shared GenericTypographic
        // instance stays unchanged for every other user.
        s_sfMeasure = (StringFormat)StringFormat.GenericTypographic.Clone();
        s_sfMeasure.FormatFlags |= StringFormatFlags.LineLimit;
    }

    public TextLayerForPoints()
        : this(InitializationData.Empty) { }

    /// <summary>
    /// Keeps fixed covers and anchors across calls; it is cleared on styling changes and on release
    /// of temporary objects, so stale anchors are not reused.
    /// </summary>
    private readonly DeterministicPointLabelPlacement m_labelPlacement =
        new DeterministicPointLabelPlacement();

    public TextLayerForPoints([NotNull] InitializationData initializationData)
        : base(initializationData) { }

    protected override GeometricDimension InternalGetFeatureDimension()
    {
        return GeometricDimension.Punctiform;
    }

    protected override LayerStylingCapabilities InternalGetLayerStylingCapabilities()
    {
        var lsc = base.InternalGetLayerStylingCapabilities();
        // AppliesToPoint is offered only while a matching point layer is linked, while
        // AppliesToText is added in every case.
        if (PointLayer != null)
        {
            lsc |= LayerStylingCapabilities.AppliesToPoint;
        }

        lsc |= LayerStylingCapabilities.AppliesToText;

        return lsc;
    }

    protected override void OnStylingChanged()
    {
        base.OnStylingChanged();

        m_labelPlacement.Clear();
    }

    protected override void OnReleaseTemporaryObjects()
    {
        m_labelPlacement.Clear();

        base.OnReleaseTemporaryObjects();
    }

    protected override bool AllowReplacement(
        FeatureID featureID,
        [CanBeNull] IStyle style
    )
    {
        // Auto-placed features must keep their computed anchor, so replacement is refused for them
        // only.
        if (DoAutoplacement(style as ITextualStyle))
        {
            return false;
        }

        return true;
    }

    protected override RectangleF GetParentPlacement(
        [CanBeNull] IStylingContext displayContext
    )
    {
        var rectF = base.GetParentPlacement(displayContext);

        if (displayContext == null)
        {
            return rectF;
        }

        // The margin starts at 5 percent of each dimension, may be widened to the largest text
        // extent, and is then capped at the rectangle's own size. Example: a 100 by 40 rectangle
        // with a 30 by 8 text extent gets a 30 by 8 margin on each side, which makes it 160 by 56.
        var inflate = new SizeF(rectF.Width * 0.05f, rectF.Height * 0.05f);

        if (displayContext != null && RespectTextsForParentPlacement)
        {
            var maxTextExtend = GetMaxTextExtend(null, displayContext);
            inflate.Width = Math.Max(inflate.Width, maxTextExtend.Width);
            inflate.Height = Math.Max(inflate.Height, maxTextExtend.Height);
        }
        inflate.Width = Math.Min(inflate.Width, rectF.Width);
        inflate.Height = Math.Min(inflate.Height, rectF.Height);

        rectF.Inflate(inflate);

        return rectF;
    }

    protected override IEnumerable<LabelPosition> GetDefaultPlacements(
        RequestPlacementsArgs args
    )
    {
        // The displacement is the largest marker edge over the point styles, plus the label
        // distance; markers of 4 and 6 with a distance of 2 by 1 give 8 by 7.
        var sizeLabelledPoint = SizeF.Empty;
        var mapScale = args.StylingContext.GetMapScale();

        if (PointLayer != null)
        {
            foreach (
                var style in PointLayer.GetStyles(
                    mapScale,
                    args.FeatureInfos
                )
            )
            {
                if (style is IPunctiformStyle pStyle)
                {
                    float pMarkerSize = ToLayerCoordinates(
                        pStyle.Size,
                        pStyle.Unit,
                        args.StylingContext
                    );
                    sizeLabelledPoint.Width = Math.Max(sizeLabelledPoint.Width, pMarkerSize);
                    sizeLabelledPoint.Height = Math.Max(sizeLabelledPoint.Height, pMarkerSize);
                }
            }
        }

        if (
            args.UsedStyle is IPointLabelPlacementOptionsProvider provider
            && provider.GetLabelPlacementOptions() is PointLabelPlacementOptions options
        )
        {
            sizeLabelledPoint.Width += ToLayerCoordinates(
                options.LabelDistance.Width,
                args.UsedStyle.Unit,
                args.StylingContext
            );
            sizeLabelledPoint.Height += ToLayerCoordinates(
                options.LabelDistance.Height,
                args.UsedStyle.Unit,
                args.StylingContext
            );
        }

        foreach (var lp in base.GetDefaultPlacements(args))
        {
            // Each base placement keeps only its position and angle, drops its line, and carries
            // the displacement that GetAnchorStyle later passes to the placement engine.
            var lpNew = new LabelPosition(lp.Position, lp.Angle, null)
            {
                Displacement = sizeLabelledPoint,
            };
            yield return lpNew;
        }
    }

    protected override RectangleF GetQueryFeaturesAtRect(
        PointF fpt,
        IStylingContext stylingContext
    )
    {
        var rect = base.GetQueryFeaturesAtRect(fpt, stylingContext);
        if (rect.IsEmpty)
        {
            return rect;
        }

        if (m_labelPlacement != null)
        {
            // Inflating by the full width and height triples the rectangle around the same centre,
            // so 10 by 10 becomes 30 by 30.
            rect.Inflate(rect.Width, rect.Height);
        }
        return rect;
    }

    protected override void BeginGetAnchorStyles([NotNull] IGraphics debugGraphics)
    {
        base.BeginGetAnchorStyles(debugGraphics);

        if (PointLayer == null)
        {
            return;
        }

        // Each covered area of the point layer becomes a fixed obstacle keyed by its feature,
        // enlarged by a factor of 1.9. A null result is asserted as an error, and then no covers
        // are added.
        var fixedCovers = PointLayer.GetCoveredAreas();
        if (fixedCovers == null)
        {
            TraceHelper.Assert(false);
            return;
        }

        if (ShowPlacementDebugGraphics)
        {
            m_labelPlacement.DebugGraphics = debugGraphics;
        }

        foreach (var pair in fixedCovers)
        {
            var rect = RectangleFExtensions.Scale(pair.Value, 1.9f);
            m_labelPlacement.AddFixedCover(rect, pair.Key);
        }

        m_labelPlacement.DebugGraphics = null;
    }

    protected override bool DebugShowSkippedTexts()
    {
        return PointLayer?.DebugShowSkippedTexts ?? false;
    }

    /// <summary>
    /// Estimates text size without measuring it. Each character counts as half the font size wide
    /// and each line as 0.8 of the font size high, with line heights summed and widths maxed. For
    /// example, "abcd" and "ab" at size 10 give 20 by 16, and empty text gives an empty size.
    /// </summary>
    private static SizeF GetHeuristicTextSize(string s, float fontSize)
    {
        var sum = SizeF.Empty;

        if (string.IsNullOrEmpty(s))
        {
            return sum;
        }

        string[] lines = s.Split('\n');

        foreach (string line in lines)
        {
            var sizeSingleLine = new SizeF(line.Length * fontSize * 0.5f, fontSize * 0.8f);
            sum.Height += sizeSingleLine.Height;
            sum.Width = Math.Max(sum.Width, sizeSingleLine.Width);
        }

        return sum;
    }

    /// <summary>
    /// Returns true only with a linked point layer, a non-null style, and placement options whose
    /// DoConflictResolution is true.
    /// </summary>
    private bool DoAutoplacement(ITextualStyle style)
    {
        if (PointLayer == null)
        {
            return false;
        }

        if (style == null)
        {
            TraceHelper.Assert(false);
            return false;
        }

        var doConflictResolution =
            (style as IPointLabelPlacementOptionsProvider)?.GetLabelPlacementOptions()
            ?.DoConflictResolution == true;
        return doConflictResolution;
    }

    protected override AnchorStyles? GetAnchorStyle(
        AnchorStyleArgs anchorStyleArgs
    )
    {
        // Any style that does not provide point label placement options throws here.
        if (anchorStyleArgs.UsedStyle is not IPointLabelPlacementOptionsProvider plsp)
        {
            throw new Exception("Falscher Test in DoAutoplacement");
        }

        var options = plsp?.GetLabelPlacementOptions();
        // The default anchor comes from the options first, then from the base class, and falls
        // back to None.
        var defaultAnchorStyle =
            options?.DefaultAnchor ?? base.GetAnchorStyle(anchorStyleArgs) ?? AnchorStyles.None;

        if (!DoAutoplacement(anchorStyleArgs.UsedStyle))
        {
            return defaultAnchorStyle;
        }

        float ptSize = ToLayerCoordinates(
            anchorStyleArgs.UsedStyle.Font.Size,
            anchorStyleArgs.UsedStyle.Unit,
            anchorStyleArgs.StylingContext
        );

        // The estimate is padded by half the font size on each axis, so "abcd" at size 10 becomes
        // 25 by 13.
        var heuristicTextSize = GetHeuristicTextSize(anchorStyleArgs.Text, ptSize);
        heuristicTextSize.Width += ptSize / 2;
        heuristicTextSize.Height += ptSize / 2;

        // Unless AllowCenter is explicitly true, the None anchor is ruled out.
        Predicate<AnchorStyles>? allowPredicate = null;
        if (plsp?.GetLabelPlacementOptions()?.AllowCenter != true)
        {
            allowPredicate = _ank => _ank != AnchorStyles.None;
        }

        if (ShowPlacementDebugGraphics)
        {
            m_labelPlacement.DebugGraphics = anchorStyleArgs.DebugGraphics;
        }

        // The engine chooses from the position, padded size, displacement and default anchor for
        // this FID; GetLastUsedAnchorStyle later reads anchors back from it by feature id.
        var anchor = m_labelPlacement.GetAnchor(
            anchorStyleArgs.LabelPosition.Position,
            heuristicTextSize,
            anchorStyleArgs.FID,
            defaultAnchorStyle,
            allowPredicate,
            anchorStyleArgs.LabelPosition.Displacement
        );
        m_labelPlacement.DebugGraphics = null;

        return anchor;
    }

    protected internal override AnchorStyles? GetLastUsedAnchorStyle(
        FeatureID featureId,
        ITextualStyle style
    )
    {
        var anchor = m_labelPlacement?.GetStoredAnchor(featureId);

        if (anchor.HasValue)
        {
            return anchor.Value;
        }

        return base.GetLastUsedAnchorStyle(featureId, style);
    }

    private Matrix m_lastUsedTransform = null;

    protected override void InternalDraw(DrawArgs dh)
    {
        m_lastUsedTransform = dh.Graphics.Transform;
        base.InternalDraw(dh);
    }

    private PointLayer m_pointLayer = null;

    protected override void OnLayersNearbyChanged()
    {
        // The reference is cleared first so that a point layer that has left the nearby set is not
        // kept; if several same-family point layers are nearby, the last one listed wins.
        m_pointLayer = null;
        base.OnLayersNearbyChanged();

        if (LayersNearby != null)
        {
            foreach (var layer in LayersNearby)
            {
                if (layer is PointLayer && layer.FamilyID == FamilyID)
                {
                    m_pointLayer = (PointLayer)layer;
                }
            }
        }
    }

    protected PointLayer PointLayer
    {
        get { return m_pointLayer; }
    }

    protected override ShpLogicalLayer InternalGetGeometryLayer()
    {
        return PointLayer;
    }
}
