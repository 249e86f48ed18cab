/*
 * Closes the notifying list over strings without adding any members of its own.
 */
namespace BriveVik.Common.Collections
{
	public class NotifyingStringCollection : NotifyingCollection<string>
	{
	}
}
