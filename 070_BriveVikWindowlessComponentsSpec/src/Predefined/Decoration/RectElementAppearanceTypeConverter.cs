/*
 * Maps the five RectElementAppearance values offered for editing to localized display strings by
 * pairing each value with the string at the same position in the second array.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
    public class RectElementAppearanceTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Values not listed here, such as HorzLine or UserDefinedPolygon, get no display string. A
        /// new entry needs its string at the same index.
        /// </summary>
        public RectElementAppearanceTypeConverter()
            : base(new object[]
                       {
                           RectElementAppearance.Rect, 
                           RectElementAppearance.Ellipse,
                           RectElementAppearance.Quadrat, 
                           RectElementAppearance.Circle, 
                           RectElementAppearance.RoundedRect
                       },
                   new string[]
                       {
                           Resources.RectElementAppearance_Rechteck,
                           Resources.RectElementAppearance_Ellipse,
                           Resources.RectElementAppearance_Quadrat,
                           Resources.RectElementAppearance_Kreis,
                           Resources.RectElementAppearance_AbgerundetesRechteck
                       })
        { }
    }
}
