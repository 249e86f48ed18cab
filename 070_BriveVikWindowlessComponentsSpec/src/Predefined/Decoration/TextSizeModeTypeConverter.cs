/*
 * Shows TextSizeMode values as localized labels; FontDefinesSize and SizeDefinesFont pair by
 * position with their two resource strings.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
    public class TextSizeModeTypeConverter : KlartextTypeConverter
    {
        public TextSizeModeTypeConverter()
            : base(new object[] { TextSizeMode.FontDefinesSize, TextSizeMode.SizeDefinesFont },
                   new string[] { Resources.SchriftartDefiniertGroesse, Resources.GroesseDefiniertSchriftart })
        {
        }
    }
}
