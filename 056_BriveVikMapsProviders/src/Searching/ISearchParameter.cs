/*
 * Search settings: a pattern plus flags for whole-word matching and ignoring case.
 */
namespace BriveVik.Maps.Providers.Searching
{
	public interface ISearchParameter
	{
		#region Interface ISearchParameter
		string SearchPattern { get; }
		bool WholeWordMatch { get; }
		bool IgnoreCase { get; }

		#endregion Interface ISearchParameter
	}
}
