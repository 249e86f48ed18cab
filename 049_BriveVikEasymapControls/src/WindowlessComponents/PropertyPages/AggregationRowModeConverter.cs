/*
 * Offers four aggregation modes, in the order Sum, Count, Minimum, Maximum, each paired with a
 * display caption looked up through AggregationModeProvider. The static constructor builds one
 * shared instance for reuse.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Aggregation;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    public class AggregationRowModeConverter : KlartextTypeConverter
    {
        public static AggregationRowModeConverter Instance
        {
            get;
            private set;
        }

        static AggregationRowModeConverter()
        {
            Instance = new AggregationRowModeConverter();

        }

        private static IEnumerable<AggregationMode> GetAggregationModes()
        {
            yield return AggregationMode.Sum;
            yield return AggregationMode.Count;
            yield return AggregationMode.Minimum;
            yield return AggregationMode.Maximum;
        }

        private static IEnumerable<string> GetAggregationModeCaptions()
        {
            foreach (var modus in GetAggregationModes())
            {
                var aggregationModeObject = AggregationModeProvider.GetAggregationModeObject(modus);
                // A mode with no provider object, or with no description, gets an empty caption,
                // so the caption array stays the same length as the value array.
                yield return aggregationModeObject?.Description ?? string.Empty;
            }
        }

        public AggregationRowModeConverter() : base(GetAggregationModes().Cast<object>().ToArray(), GetAggregationModeCaptions().ToArray())
        {
        }
    }
}
