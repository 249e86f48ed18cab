/*
 * Apply reports its outcome as a bool, while Cancel returns nothing.
 */
namespace BriveVik.Common.Interfaces
{
    public interface IApplyCancelSupport
    {
        bool Apply();
        void Cancel();
    }
}
