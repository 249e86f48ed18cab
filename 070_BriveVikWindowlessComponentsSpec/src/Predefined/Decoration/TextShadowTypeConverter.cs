/*
 * Shows TextShadow values as localized labels; the three values and three resource strings pair by
 * position, so None maps to the no-effect label.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
    public class TextShadowTypeConverter : KlartextTypeConverter
    {
        public TextShadowTypeConverter()
            : base(new object[] { TextShadow.None, TextShadow.Shadow, TextShadow.Halo },
                   new string[] { Resources.TextShadow_KeinEffekt, Resources.TextShadow_Schatten, Resources.TextShadow_Kontur })
        {
        }
    }
}
