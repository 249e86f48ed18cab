/*
 * Offers the three ShowRestklasseModes values, Hide, ShowAfter and ShowBefore, with display texts
 * from the LegendBuilders resources. Both arrays list them in the same order.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    public class ShowRestklasseModesConverter : KlartextTypeConverter {
        public ShowRestklasseModesConverter()
            : base(
                new object[] {
              ShowRestklasseModes.Hide,
              ShowRestklasseModes.ShowAfter,
              ShowRestklasseModes.ShowBefore,
          },
                new string[] {
              LegendBuilders_Resources.ShowRestklasseModes_Hide,
              LegendBuilders_Resources.ShowRestklasseModes_ShowAfter,
              LegendBuilders_Resources.ShowRestklasseModes_ShowBefore,
          }
            ) {
        }
    }
}
