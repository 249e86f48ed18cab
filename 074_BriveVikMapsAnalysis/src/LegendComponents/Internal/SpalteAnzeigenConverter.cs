/*
 * Shows a column-visibility bool with localized texts for true and false.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    public class SpalteAnzeigenConverter : BoolTypeConverter {
        public SpalteAnzeigenConverter()
            : base(LegendBuilders_Resources.SpalteAnzeigenConverter_True, LegendBuilders_Resources.SpalteAnzeigenConverter_False) {
        }
    }
}
