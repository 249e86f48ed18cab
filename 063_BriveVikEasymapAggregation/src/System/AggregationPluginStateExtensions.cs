/*
 * Adds an EMDocument extension that gets the document's aggregation plugin state through
 * AggregationPluginState's static lookup.
 */
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation;

namespace System
{
    internal static class AggregationPluginStateExtensions
    {
        public static AggregationPluginState GetAggregationState(this EMDocument document)
        {
            return AggregationPluginState.GetAggregationPluginState(document);
        }
    }
}
