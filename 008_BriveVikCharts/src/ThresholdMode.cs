/*
 * Threshold choice: none, applied by size, or applied by value.
 */
namespace BriveVik.Charts
{
    public enum ThresholdMode
    {
        NoThreshold,
        ThresholdSize,
        ThresholdValue,
    }
}
