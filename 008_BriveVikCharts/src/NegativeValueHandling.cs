/*
 * Negative values are made absolute, set to zero, or left unchanged.
 */
namespace BriveVik.Charts
{
    public enum NegativeValueHandling
    {
        UseAbsoluteValues,
        SetTo0,
        Leave
    }
}
