/*
 * Offers a fixed set of six AggregationMode values, with captions from AggregationModeProvider, as
 * a list choice in the property grid. The values and the captions go to KlartextTypeConverter as
 * two parallel arrays built in the same order.
 */
namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Diagram
{
    using BriveVik.Common.TypeConverter;
    using BriveVik.Data.Aggregation;
    using System.Collections.Generic;
    using System.Linq;

    public class AggregationRowModeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Builds the shared Instance once, when the type is first used.
        /// </summary>
        static AggregationRowModeConverter()
        {
            Instance = new AggregationRowModeConverter();
        }

        /// <summary>
        /// This order fixes both the display order and the pairing with captions by position.
        /// </summary>
        private static IEnumerable<AggregationMode> GetAggregationModes()
        {
            yield return AggregationMode.Disabled;
            yield return AggregationMode.Column;
            yield return AggregationMode.Total;
            yield return AggregationMode.TotalAndColumn;
            yield return AggregationMode.TotalAndRow;
            yield return AggregationMode.TotalAndRowAndColumn;
        }

        /// <summary>
        /// Walks the modes in the same order. A missing mode object or description yields an empty
        /// string, so both arrays keep six entries.
        /// </summary>
        private static IEnumerable<string> GetAggregationModeCaptions()
        {
            foreach (var x in GetAggregationModes())
            {
                var y = AggregationModeProvider.GetAggregationModeObject(x);
                var z = y?.Description;
                yield return z ?? string.Empty;
            }
        }

        public AggregationRowModeConverter()
            : base(GetAggregationModes().Cast<object>().ToArray(), GetAggregationModeCaptions().ToArray())
        { }

        public static AggregationRowModeConverter Instance { get; private set; }
    }
}
