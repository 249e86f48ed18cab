/*
 * Maps each TextEffect value to a localized display string so the value can be shown and selected
 * as plain text.
 */
namespace BriveVik.Common.Graphics.Text
{
    public class TextEffectTypeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
    {
        public TextEffectTypeConverter() : base(
            new object[] {TextEffect.None, TextEffect.Halo, TextEffect.Shadow },
            new string[] { Text_Resources.Keine, Text_Resources.Halo, Text_Resources.Schatten } ) { }
    }
}
