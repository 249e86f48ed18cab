/*
 * Label of a point-structure point whose placement, shape and output bounds are the text bounds
 * the text layer computes for the key, not the point's own placement. ParentPlacement and Shape
 * use the styling context the layer last used. GetOutputBounds takes the caller's context when one
 * is given.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Aggregation.Elements.PointStructures
{
    /// <summary>
    /// Beschriftung eines Punktes einer Punktstruktur: Begrenzung und Form sind die des Schriftfelds.
    /// </summary>
    public class PointStructureLogicalTextElement : PointStructureLogicalPointElement
    {
        public PointStructureLogicalTextElement(PointStructureLogicalTextLayer layer, object key)
            : base(layer, key)
        {
        }

        PointStructureLogicalTextLayer TextLayer
        {
            get { return (PointStructureLogicalTextLayer)LogicalLayer; }
        }

        public override RectangleF ParentPlacement
        {
            get { return TextLayer.GetTextBounds(Key, TextLayer.LastStylingContext); }
        }

        public override PolyPolygonF Shape
        {
            get
            {
                RectangleF r = ParentPlacement;
                // An empty text box gives an empty shape rather than a degenerate polygon.
                return r.IsEmpty ? new PolyPolygonF() : new PolyPolygonF(r);
            }
        }

        public override RectangleF GetOutputBounds(OutputBoundsArgs args)
        {
            // A null args, or args without a styling context, falls back to the layer's last
            // context.
            IStylingContext sc = args == null || args.StylingContext == null ? TextLayer.LastStylingContext : args.StylingContext;
            return TextLayer.GetTextBounds(Key, sc);
        }
    }
}
