/*
 * Tri-state check values: Unchecked is 0, Checked 1 and Indeterminate 2.
 */
namespace BriveVik.Common.UIElements
{
    public enum CheckState
    {
        Unchecked,
        Checked,
        Indeterminate
    }
}
