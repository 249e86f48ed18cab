// Stand-in for Microsoft.Office.Core.MsoTriState of the Office core interop assembly (office.dll).
namespace Microsoft.Office.Core
{
    /// <summary>
    /// Office's three-state boolean. True is -1, as a COM VARIANT_BOOL is; msoCTrue is 1.
    /// </summary>
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1,
        msoTriStateToggle = -3,
        msoTriStateMixed = -2
    }
}
