using System.Drawing.Design;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.TypeConverter;
using System.ComponentModel;

namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// This enumeration determines how the <see cref="TextualStyle.BackgroundSymbol"/> is
    /// resized during anwendung.
    /// </summary>
    [TypeConverter(typeof(BackgroundSymbolResizeOptionsTypeConverter))]
    public enum BackgroundSymbolResizeOptions
    {
        /// <summary>
        /// The symbol's <see cref="IPunctiformStyle.Size"/> is not altered.
        /// </summary>
        SpecifiedSize,

        /// <summary>
        /// The symbol is resized so that it adapts to the size of the text. The radiussize of the background symbol = the height of the text.
        /// </summary>
        AdaptToText,

        /// <summary>
        /// The symbol is resized so that it adapts to the rendered width of the text and proportional to the radius
        /// </summary>
        AdaptToTextProportional
    }
}
