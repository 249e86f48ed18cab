/*
 * Adds helpers for StyleTypes flags: a test of whether every bit of one value is set in another,
 * and a mapping from single style types to scale-dependent categories.
 */
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Layout.Styles.StyleSet
{
    public static class StyleTypesExtensions
        {
        /// <summary>
        /// True only if all bits of checkFor are set: Line|Text contains Line, but not Line|Symbol.
        /// An empty checkFor always gives true.
        /// </summary>
        public static bool Contains(this StyleTypes value, StyleTypes checkFor)
            {
            return (value & checkFor) == checkFor;
            }

        public static ScaleDependentStyleCategories ToScaleDependentStyleCategory(this StyleTypes value)
            {
            // Only an exact single flag matches, so combined flags such as Line|Text, Background
            // and Areal all return None.
            switch (value)
                {
                case StyleTypes.Text:
                    return ScaleDependentStyleCategories.Text;
                case StyleTypes.Symbol:
                    return ScaleDependentStyleCategories.Symbols;
                case StyleTypes.Line:
                    return ScaleDependentStyleCategories.Line;
                default:
                    return ScaleDependentStyleCategories.None;
                }
            }
        }
    }
