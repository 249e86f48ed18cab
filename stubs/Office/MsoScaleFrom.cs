// Stand-in for Microsoft.Office.Core.MsoScaleFrom of the Office core interop assembly (office.dll).
namespace Microsoft.Office.Core
{
    public enum MsoScaleFrom
    {
        msoScaleFromTopLeft = 0,
        msoScaleFromMiddle = 1,
        msoScaleFromBottomRight = 2
    }
}
