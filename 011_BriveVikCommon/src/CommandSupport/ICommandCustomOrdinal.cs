/*
 * Lets a command supply its own integer sort position.
 */
namespace BriveVik.Common.CommandSupport
{
	public interface ICommandCustomOrdinal
	{
		int GetCustomOrdinal();
	}
}
