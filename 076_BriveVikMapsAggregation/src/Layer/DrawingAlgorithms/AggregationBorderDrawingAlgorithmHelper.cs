namespace BriveVik.Maps.Aggregation.Layer.DrawingAlgorithms
{
    /// <summary>
    /// Aggregation border rendering.
    /// </summary>
    public static class AggregationBorderDrawingAlgorithmHelper
    {
        /// <summary>Gibt TRUE, wenn das Gebietsnetz relativ stark reduziert ist und deshalb nur wenige Gebiete auf der Karte gezeichnet werden.</summary>
        /// <param name="args">Aggregation border args.</param>
        /// <returns>True or else false.</returns>
        public static bool GebietsmengeStarkReduziert(AggregationBorderDrawingAlgorithmArgs args)
        {
            // The args and their BorderLayer must be non-null; nothing here checks them.
            var struktur = args.BorderLayer.Structure;
            // Integer division truncates: with 95 root elements the threshold is 9, so 9 elements
            // is not reduced; any count below 20 counts as reduced regardless of the root size.
            return (struktur.Elements.Count < (struktur.RootLayer.Elements.Count / 10) || struktur.Elements.Count < 20);
        }

        /// <summary>Indicates whether combined paints are still pending.</summary>
        /// <param name="args">Aggregation border args.</param>
        /// <returns>True or else false.</returns>
        public static bool HasPendingCombinedPaints(AggregationBorderDrawingAlgorithmArgs args)
        {
            // This only forwards to the root drawing algorithm, so both answer identically for the
            // same args.
            return RootBorderCombinedPaintDrawingAlgorithm.HasPendingCombinedPaints(args);
        }

        /// <summary>Indicates whether the default style of the border layer is visible at the current scale.</summary>
        /// <param name="args">Aggregation border args.</param>
        /// <returns>True or else false.</returns>
        public static bool IsInnerStyleVisible(AggregationBorderDrawingAlgorithmArgs args)
        {
            // Inner and outer visibility differ only in the style passed, so each is judged
            // against the same styling context.
            return args.BorderLayer.IsVisibleScaleDependent(args.DrawArgs.StylingContext, args.BorderLayer.DefaultStyle);
        }

        /// <summary>Indicates whether the outward style of the border layer is visible at the current scale.</summary>
        /// <param name="args">Aggregation border args.</param>
        /// <returns>True or else false.</returns>
        public static bool IsOuterStyleVisible(AggregationBorderDrawingAlgorithmArgs args)
        {
            return args.BorderLayer.IsVisibleScaleDependent(args.DrawArgs.StylingContext, args.BorderLayer.OutwardStyle);
        }
    }
}
