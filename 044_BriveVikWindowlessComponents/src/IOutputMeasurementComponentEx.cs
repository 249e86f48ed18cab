/*
 * Extends IOutputMeasurementComponent with a method that sets VirtualUnitsPerRealUnit.
 */
namespace BriveVik.WindowlessComponents
{
    public interface IOutputMeasurementComponentEx : IOutputMeasurementComponent {
        void SetVirtualUnitsPerRealUnit( float virtualUnitsPerRealUnit );
    }
}
