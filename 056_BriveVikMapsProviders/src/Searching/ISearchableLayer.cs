/*
 * Searches a layer with the given parameters and returns the found points as an array.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Searching
{
	public interface ISearchableLayer
	{
		#region Interface ISearchableLayer

		PointF[] GetSearchResults(ISearchParameter sp);

		#endregion Interface ISearchableLayer
	}
}
