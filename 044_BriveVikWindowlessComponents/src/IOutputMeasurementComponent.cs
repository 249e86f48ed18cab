/*
 * Exposes a read-only float ratio of virtual units per real unit.
 */
namespace BriveVik.WindowlessComponents
{
    public interface IOutputMeasurementComponent {
        float VirtualUnitsPerRealUnit { get; }
    }
}
