/*
 * Supplies the base converter with a fixed list of symbol placements and their resource texts,
 * built in the constructor of each converter instance; the class adds no logic of its own.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal {
    /// <summary>
    /// Offers the four CustomSymbolPlacement values with texts from LegendBuilders_Resources.
    /// Values and texts pair by index.
    /// </summary>
    public class CustomSymbolPlacementConverter : KlartextTypeConverter {
        /// <summary>
        /// Both arrays must keep the same length and order: a new placement needs its value and its
        /// text at the same position in both arrays, or values get the wrong text.
        /// </summary>
        public CustomSymbolPlacementConverter()
            : base(
                new object[] {
              CustomSymbolPlacement.CenteredInRect,
              CustomSymbolPlacement.TopInRect,
              CustomSymbolPlacement.AboveRect,
              CustomSymbolPlacement.BelowRect,
          },
                new string[] {
              LegendBuilders_Resources.CustomSymbolPlacement_CenteredInRect,
              LegendBuilders_Resources.CustomSymbolPlacement_TopInRect,
              LegendBuilders_Resources.CustomSymbolPlacement_AboveRect,
              LegendBuilders_Resources.CustomSymbolPlacement_BelowRect,
          }
            ) {
        }
    }
}
