/*
 * Offers the two PseudoValueLabellingModes values, UseValues and UseDescriptions, each with its
 * localized display text.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    public class PseudoValueLabellingModesConverter : KlartextTypeConverter {
        /// <summary>
        /// Values and texts are listed in the same order.
        /// </summary>
        public PseudoValueLabellingModesConverter()
            : base(
                new object[] {
              PseudoValueLabellingModes.UseValues,
              PseudoValueLabellingModes.UseDescriptions,
          },
                new string[] {
              ShowKlassensummeOptionsConverter_Resources.PseudoValueLabellingModes_UseValues,
              ShowKlassensummeOptionsConverter_Resources.PseudoValueLabellingModes_UseDescriptions,
          }
            ) {
        }
    }
}
