/*
 * Two modes with explicit values; an uninitialised field holds 0, which is Preproject.
 */
namespace BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.Metrics
{
	public enum ProjectionModes
	{
		Preproject = 0,
		AtRequest = 1
	}
}
