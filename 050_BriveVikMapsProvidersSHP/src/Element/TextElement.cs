/*
 * Represents one label of a TextLayer as a map element whose position, angle, text, placements and
 * drawing all come from that layer by feature ID. The parent placement and geometry are a square
 * of default width around the layer's text point, while the output shape is the layer's output
 * bounds rotated by the text angle. The representative point is the first non-empty placement
 * found among the element's textual styles, and the mask test uses it. Moving and resetting the
 * position are passed to the layer when it allows replacement, with invalidation events before and
 * after. Free placement is limited to the area element with the same Key in the compatible area
 * layer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.SpecialSupports;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SHP.Element.Properties;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SpecialSupports;
using IDrawTextWithOwnStyle = BriveVik.Maps.Layout.Styles.SpecialSupports.IDrawTextWithOwnStyle;
using BriveVik.OGRWrapper;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.SHP.Element
{
    /// <summary>
    /// Beschriftung
    /// </summary>
    [DefaultResourceClass(typeof(Element_Resources))]
    public class TextElement : BaseElement, IElementAreatext, ISelectionAreaPainter, IDrawTextWithOwnStyle, ILocationResetable
        , IFreePlaceableInShape

    {
        /// <summary>
        /// Pairs a placement position with the textual style that produced it.
        /// </summary>
        private class PointAndStyle
        {
            public PointF Point { get; set; }
            public ITextualStyle Style { get; set; }
        }

        private TextLayer m_tl;
        /// <summary>
        /// Gray, 1 wide and dotted; created once in the static constructor and shared by all
        /// instances for the rotated selection outline.
        /// </summary>
        private static Pen s_penThinDotted;

        static TextElement()
        {
            ShpElementDynamicPropertyDescriptionProvider.Register(typeof(TextElement));

            s_penThinDotted = new Pen(Color.Gray, 1);
            s_penThinDotted.DashStyle = DashStyle.Dot;
        }


        public TextElement(TextLayer tl, FeatureID fid)
            : base(tl, fid)
        {
            m_tl = tl;
        }

        public override string ToString()
        {
            // When the underlying OGR layer is closed, only the feature ID is shown and the entity
            // name is not queried.
            if (!m_layer.OgrLayer.IsOpen)
                return string.Format(Element_Resources.FmtGebietstextZu, FID);
            string detail = $"{m_layer.GetEntityName(EntityNameArgs.Default)} {Key}";
            return string.Format(Element_Resources.FmtGebietstextZu, detail);
        }

        [CategoryRes("Eigenschaften", 10)]
        [LTPropertyRes("ErweiterterKartentext", Order = 31, CacheValues = true)]
        [Editor(typeof(Common.Graphics.TypeEditors.MultilineTextEditor), typeof(Drawing.Design.LTTypeEditor))]
        [TypeConverter(typeof(MultilineTextConverter))]
        [MergableProperty(false)]
        public string EffectiveText
        {
            get
            {
                // Only the first current style, or null when there is none, decides the effective
                // text.
                IStyle istyl = GetCurrentStyles().FirstOrDefault();
                return m_tl.GetEffectiveText(FeatureDataInfos, istyl);
            }
        }


        protected override RectangleF InternalGetParentPlacement()
        {
            PointF p = m_tl.GetTextPoint(FID);
            float size = GetDefaultWidth();
            // E.g. a text point of (100, 50) and a default width of 10 give a 10 by 10 square
            // centred on that point.
            RectangleF rarea = RectangleF.CreateCenteredOn(p, size, size);
            return rarea;
        }

        protected override PolyPolygonF InternalGetGeometry()
        {
            // The geometry is the same square, so it ignores the text's real extent and angle.
            return (PolyPolygonF)InternalGetParentPlacement();
        }

        /// <summary>
        /// Lazy iterator: nothing runs until it is enumerated, and it yields nothing when the
        /// feature has no infos.
        /// </summary>
        private IEnumerable<PointAndStyle> GetCurrentRepresentativePoints(IStylingContext displayContext)
        {
            FeatureInfos fi = m_layer.OgrLayer.GetFeatureInfos(FID, RequiredFeatureInfos.Style | RequiredFeatureInfos.FullInfos);
            if (fi == null)
                yield break;
            foreach (IStyle istyl in m_layer.GetStyles(displayContext.GetMapScale(), fi))
            {
                ITextualStyle its = istyl as ITextualStyle;
                if (its == null)
                {
                    // A style that is not textual is not expected on a text layer; it is reported
                    // by assertion and skipped.
                    TraceHelper.Assert(false, false);
                    continue;
                }

                PointF point = m_tl.GetPlacements(fi, its, displayContext, false)
                    .Select(_lp => _lp.Position)
                    .FirstOrDefault(PointF.Empty);
                // Styles without any placement, which yield PointF.Empty, are left out.
                if (!point.IsEmpty)
                    yield return new PointAndStyle { Point = point, Style = its };
            }
        }



        protected override RectangleF InternalGetOutputBounds(OutputBoundsArgs args)
        {
            RectangleF x = m_tl.GetOutputBounds(args.StylingContext, FID);
            return x;
        }


        private PolyPolygonF ApplyAngle(RectangleF parentPlacement)
        {
            PolyPolygonF bounds = new PolyPolygonF(parentPlacement);

            float phi = m_tl.GetTextAngle(FID);

            // A zero angle returns the unrotated rectangle; any other angle rotates the polygon
            // about the rectangle's centre.
            if (phi != 0)
            {
                Matrix mtx = new Matrix();
                mtx.RotateAt(phi, parentPlacement.GetCenter());
                bounds = bounds.Transform(mtx);
            }
            return bounds;
        }







        protected override PolyPolygonF InternalGetOutputShape(OutputBoundsArgs args)
        {
            RectangleF p = InternalGetOutputBounds(args);
            PolyPolygonF result = ApplyAngle(p);
            return result;
        }

        protected override PointF CalcRepresentativePoint(OGRWrapper.Layer sf, FeatureID fid, Func<IStylingContext> getDisplayContext)
        {
            // Uses the element's own FeatureInfos and FID rather than the sf and fid parameters;
            // missing infos or a missing context give PointF.Empty.
            PointF result = PointF.Empty;
            FeatureInfos fi = FeatureInfos;
            if (fi == null) return PointF.Empty;
            IStylingContext context = getDisplayContext?.Invoke();
            if (context == null) return PointF.Empty;

            using (MeasurementGraphicsAccess a = new MeasurementGraphicsAccess())
            {
                IGraphics gfx = a.Graphics;

                // The layer's last transform is applied to the measurement graphics while
                // placements are computed, and it is reset afterwards.
                if (this.m_tl.m_lastTransform != null)
                {
                    gfx.Transform = this.m_tl.m_lastTransform;
                }

                foreach (PointAndStyle pas in GetCurrentRepresentativePoints(context))
                {
                    // Placements are computed again from FeatureInfos for each style the iterator
                    // delivers, and the first non-empty position wins.
                    PointF point = m_tl.GetPlacements(fi, pas.Style, context, false)
                    .Select(_lp => _lp.Position)
                    .FirstOrDefault(PointF.Empty);

                    if (!point.IsEmpty)
                    {
                        result = point;
                        break;
                    }

                }
                gfx.ResetTransform();
            }
            return result;
        }

        protected override bool IsInMask()
        {
            ShpLogicalLayer sll = Layer as ShpLogicalLayer;
            // Elements of other layer types are treated as inside the mask.
            if (sll == null)
                return true;
            return MaskGeometryOps.Contains(sll.Mask, RepresentativePoint);
        }

        public virtual bool AllowMove()
        {
            return m_tl.AllowReplacement(FID);
        }

        public virtual void Move(float dx, float dy)
        {
            // Throws NotSupportedException instead of ignoring the call when the layer forbids
            // replacing this label.
            if (!AllowMove())
                throw new System.NotSupportedException();
            // Raised before and after the move, so listeners are notified at both the old and the
            // new position.
            RaiseInvalidated();
            m_tl.Move(FID, dx, dy);
            RaiseInvalidated();
        }

        #region ISelectionAreaPainter
        bool ISelectionAreaPainter.UseDrawSelection => true;

        public void DrawSelection(DrawSelectionArgs e)
        {
            // An unrotated label needs no extra outline, and only a shape made of a single polygon
            // is drawn.
            if (m_tl.GetTextAngle(FID) == 0)
                return; // Keine Rotation, keine Korrektur nötig.

            using (PolyPolygonF outline = Shape)
            {
                if (outline == null || outline.PolygonCount != 1)
                    return; ;

                IGraphicsStateEx original = GraphicsStateHelper.SaveTransform(e.Graphics, true);
                try
                {
                    // The outline is transformed by the saved matrix and drawn under an identity
                    // transform, so the dotted pen keeps its 1 unit width at any zoom; the finally
                    // block restores the saved transform.
                    e.Graphics.ResetTransform();

                    using (PolyPolygonF polyPolygon3 = outline.Transform(original.Matrix))
                    {
                        e.Graphics.DrawPolygon(s_penThinDotted, polyPolygon3.BiggestPolygon.Points);
                    }
                }
                finally
                {
                    GraphicsStateHelper.RestoreTransform(e.Graphics, original);
                }
            }
        }
        #endregion


        #region IDrawTextWithOwnStyle
        RectangleF IDrawTextWithOwnStyle.DrawWithStyle(DrawWithStyleArgs e)
        {
            if (m_tl == null)
                return RectangleF.Empty;
            // Throws if the layer is not a ShpLogicalLayer; only BasicTextualStyle2 styles are
            // drawn, each with the text, location and flags from the arguments.
            IEnumerable<IStyle> styles = ((ShpLogicalLayer)Layer).GetStyles(e.StylingContext, FeatureDataInfos);

            RectangleF cumulateDrawingRedraw = RectangleF.EmptyGstv;
            foreach (IStyle istyl in styles)
            {
                if (istyl is BasicTextualStyle2 btes)
                {
                    var redrawArea = m_tl.DrawWithStyleImpl(e, btes, e.Text, e.Location, e.NoDraw, e.StringFormat);
                    // Redraw areas are merged starting from the EmptyGstv marker; if no style drew
                    // anything, RectangleF.Empty is returned instead of the marker.
                    cumulateDrawingRedraw.Insert(redrawArea);
                }
            }
            if (cumulateDrawingRedraw != RectangleF.EmptyGstv)
                return cumulateDrawingRedraw;
            else
                return RectangleF.Empty;

        }
        #endregion

        #region ILocationResetable
        bool ILocationResetable.CanResetLocations()
        {
            return m_tl.AllowReplacement(FID);
        }

        /// <summary>
        /// Returns false without invalidating when replacement is not allowed; otherwise the
        /// position reset has invalidations before and after it, as in Move.
        /// </summary>
        bool ILocationResetable.ResetLocations()
        {
            if (!m_tl.AllowReplacement(FID))
                return false;
            RaiseInvalidated();
            m_tl.ResetPosition(FID);
            RaiseInvalidated();
            return true;
        }
        #endregion

        protected virtual PolyPolygonF GetAllowedPlacementShape()
        {
            // Looks up the area element with this label's Key; a missing compatible layer, a
            // missing element or an element that is not an area gives null.
            var l = m_tl?.GetCompatibleAreaLayer();

            IElementArea ia = l?.Elements[Key] as IElementArea;

            if (ia == null)
                return null;
            return ia.Shape;
        }

        #region IFreePlaceableInShape
        PolyPolygonF IFreePlaceableInShape.AllowedPlacementShape
        {
            get
            {
                PolyPolygonF result = GetAllowedPlacementShape();
                return result;
            }
        }
        #endregion
    }
}
