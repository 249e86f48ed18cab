/*
 * Icon choices for an error dialog: Error is 0, Warning 1 and Info 2.
 */
namespace BriveVik.Common.Logging
{
    public enum ErrorDialogIcon
    {
        Error,
        Warning,
        Info
    }
}
