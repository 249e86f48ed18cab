/*
 * Lets an implementing object supply its BrowseResult on request.
 */
namespace BriveVik.Maps.Providers.Browsing
{
	public interface IHasBrowseResult
	{
		#region Interface IHasBrowseResult

		BrowseResult GetBrowseResult();

		#endregion
	}
}
