
/*
 * Declares a pluggable border drawer that lets callers test usability, efficiency and filter
 * support against the same argument object Draw takes.
 */
namespace BriveVik.Maps.Aggregation.Layer.DrawingAlgorithms
{
    internal interface IAggregationBorderDrawingAlgorithm
    {
        void Draw(AggregationBorderDrawingAlgorithmArgs args);
        bool UsableFor(AggregationBorderDrawingAlgorithmArgs args);
        bool EfficientFor(AggregationBorderDrawingAlgorithmArgs args);
        bool SupportsFilter { get; }
    }
}
