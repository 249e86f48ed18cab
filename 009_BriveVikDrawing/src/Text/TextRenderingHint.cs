/*
 * Text rendering quality hints, numbered 0 to 5, from the system default up to ClearType grid
 * fitting.
 */
namespace BriveVik.Drawing.Text
{
    public enum TextRenderingHint
    {
        SystemDefault = 0,
        SingleBitPerPixelGridFit = 1,
        SingleBitPerPixel = 2,
        AntiAliasGridFit = 3,
        AntiAlias = 4,
        ClearTypeGridFit = 5
    }
}
