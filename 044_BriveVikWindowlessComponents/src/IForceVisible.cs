/*
 * Declares a Begin/End pair of calls that bracket a forced-visible section.
 */
namespace BriveVik.WindowlessComponents
{
    public interface IForceVisible {
        void BeginForceVisible();
        void EndForceVisible();
    }

}
