/*
 * Size model choice among fixedSize, linearSize and areapropSizs.
 */
namespace BriveVik.Charts
{
    public enum SizeModel
    {
        fixedSize,
        linearSize,
        areapropSizs
    }
}
