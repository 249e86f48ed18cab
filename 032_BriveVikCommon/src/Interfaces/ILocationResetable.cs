/*
 * Declares a check and an action for resetting locations, each returning bool.
 */
namespace BriveVik.Common.Interfaces {
    public interface ILocationResetable {
        bool CanResetLocations();
        bool ResetLocations();
    }
}
