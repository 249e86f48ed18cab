/*
 * Four image colorize modes with the values 0 to 3. Every later name aliases one of them, so
 * switches and comparisons only ever see these four values.
 */
namespace BriveVik.Common.Graphics.TransparentImage {
    public enum ColorizeMode {
        NoColorize,
        ReplaceOne,
        ColorizeAll,
        ColorizeArea,

        // Other names the callers use for the values above.
        None = NoColorize,
        DoNothing = NoColorize,
        TreatAsOneImage = ReplaceOne,
        Metafile = ReplaceOne,
        Colorize = ColorizeAll,
        Full = ColorizeAll,
        Bitmap = ColorizeAll,
        ColorizeToForeColorAndRemoveAlpha = ColorizeArea,
        /// <summary>
        /// Shares the value 0 with None, so it cannot be told apart from NoColorize at run time.
        /// </summary>
        ImageColors = NoColorize,
        TemplateStyle = ReplaceOne,
        AlwaysReplaceColor = ReplaceOne,
        PlainReplace = ReplaceOne,
        Overlay = ReplaceOne,
        Multiply = ColorizeAll,
        Raster = ColorizeAll,
        TintToCombinationColors = ColorizeAll,
        True = ColorizeAll,
        NonTransparentArea = ColorizeArea,
        OnlyTransparent = ColorizeArea
    }
}
