/*
 * Units for a metafile frame rectangle, numbered from Pixel = 2 upward.
 */
namespace BriveVik.Drawing.Imaging
{
    public enum MetafileFrameUnit
    {
        Pixel = 2,
        Point,
        Inch,
        Document,
        Millimeter,
        GdiCompatible
    }
}
