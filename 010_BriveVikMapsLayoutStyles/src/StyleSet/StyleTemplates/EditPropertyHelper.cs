/*
 * Recognizes the two property names that hold a template's scale-denominator range, by exact
 * case-sensitive comparison.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
    public static class EditPropertyHelper {
        public static bool IsScaleProperty(string propertyName) {
            return propertyName == "ScaleDenominatorMin" || propertyName == "ScaleDenominatorMax";
        }
    }
}
