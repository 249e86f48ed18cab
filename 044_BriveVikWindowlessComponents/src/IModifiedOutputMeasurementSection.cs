/*
 * Declares a start call that takes a new adaption value and a matching end call.
 */
namespace BriveVik.WindowlessComponents
{
    public interface IModifiedOutputMeasurementSection
    {
		void StartModifiedVirtualUnitsPerRealUnit( float newAdaption );
		void EndModifiedVirtualUnitsPerRealUnit();

    }
}
