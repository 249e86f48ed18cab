/*
 * Declares a reset action and a check for it, each returning bool.
 */
namespace BriveVik.Common.Interfaces {
    public interface IResetable {
        bool Reset();
        bool CanReset();
    }
}
