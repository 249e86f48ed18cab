/*
 * Effects for drawn text, converted to and from text by TextEffectTypeConverter.
 */
using System.ComponentModel;

namespace BriveVik.Common.Graphics.Text {
    [TypeConverter(typeof(TextEffectTypeConverter))]
    public enum TextEffect {
        None,
        Halo,
        Shadow,
        Border
    }
}
