/*
 * Lets an object refresh its placement on request.
 */
namespace BriveVik.Maps.Providers
{
	public interface IRefreshablePlacement
	{
		#region Interface IRefreshablePlacement

		void RefreshPlacement();

		#endregion Interface IRefreshablePlacement
	}
}
