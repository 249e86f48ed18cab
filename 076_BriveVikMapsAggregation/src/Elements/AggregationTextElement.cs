using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Aggregation.Elements
{
    using BriveVik.Drawing;
    using BriveVik.Geometry;
    using BriveVik.Maps.Aggregation.Layer;
    using BriveVik.Maps.Layout.Styles;
    using BriveVik.Maps.Providers.SpecialSupports;

    /// <summary>
    /// Schriftfeld eines Distrikts auf einer <see cref="AggregationTextLayer"/>: Lage und Begrenzung
    /// sind die des Schriftfelds (auch eines verschobenen), nicht die der Distriktfläche.
    /// </summary>
    [DefaultResourceClass(typeof(Elements_Resources))]
    internal class AggregationTextElement : AggregationMasterElement
    {
        static AggregationTextElement()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationTextElement));
        }

        public AggregationTextElement(AggregationTextLayer layer, object key)
            : base(layer, key)
        {
        }

        protected AggregationTextLayer TextLayer
        {
            get { return (AggregationTextLayer)AggregationLayer; }
        }

        /// <summary>
        /// Fusspunkt des Schriftfelds (verschoben oder vorgegeben); <see cref="PointF.Empty"/>, wenn der Distrikt nicht verfügbar ist.
        /// </summary>
        public override PointF RepresentativePoint
        {
            get { return TextLayer.ExternalGetTextPoint(Key); }
        }

        public override PolyPolygonF Shape
        {
            get
            {
                RectangleF r = ParentPlacement;
                return r.IsEmpty ? new PolyPolygonF() : new PolyPolygonF(r);
            }
        }

        protected override RectangleF InternalGetGeometryBounds()
        {
            return TextLayer.GetTextBounds(Key, TextLayer.LastStylingContext);
        }

        protected override RectangleF InternalGetOutputBounds(OutputBoundsArgs args)
        {
            IStylingContext sc = args == null || args.StylingContext == null ? TextLayer.LastStylingContext : args.StylingContext;
            return TextLayer.GetTextBounds(Key, sc);
        }
    }
}
