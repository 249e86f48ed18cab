/*
 * Lets a command supply its own category string.
 */
namespace BriveVik.Common.CommandSupport
{
	public interface ICommandCustomCategory
	{
		string GetCustomCategory();
	}
}
