/*
 * Value scaling choice: default, base-10 logarithm or square root.
 */
namespace BriveVik.Charts
{
    public enum ValueScalingOps
    {
        Default,
        Log10,
        Sqrt
    }
}
