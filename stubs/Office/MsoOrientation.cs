// Stand-in for Microsoft.Office.Core.MsoOrientation of the Office core interop assembly (office.dll).
namespace Microsoft.Office.Core
{
    public enum MsoOrientation
    {
        msoOrientationMixed = -2,
        msoOrientationHorizontal = 1,
        msoOrientationVertical = 2
    }
}
