/*
 * Builds a KlartextTypeConverter limited to the two RangeTypes values, Time and Distance, and
 * hands it a matching pair of localized resource strings.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Services.Api.Isoline.Model;

namespace BriveVik.Maps.Analysis.Common.Editors
{
    public class RangeTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Both arrays list their entries in the same order, Time then Distance, so a new range
        /// type must be added at the same position in each.
        /// </summary>
        public RangeTypeConverter()
            :
            base(new object[]
                     {
                         RangeTypes.Time,
                         RangeTypes.Distance
                     },
                 new[]
                     {
                         BriveVik.Maps.Analysis.Common.Converters.Common_Converters_Resources.RangeTypes_Time,
                         BriveVik.Maps.Analysis.Common.Converters.Common_Converters_Resources.RangeTypes_Distance
                     })
        {
        }
    }
}
