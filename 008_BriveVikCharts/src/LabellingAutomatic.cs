/*
 * Whether automatic labelling labels all parts or only where possible.
 */
namespace BriveVik.Charts
{
    public enum LabellingAutomatic
    {
        LabelAll,
        LabelIfPossible,
    }
}
