/*
 * Exposes the commands a component offers as a CommandCollection.
 */
namespace BriveVik.Common.CommandSupport
{
	public interface ICommandSupport
	{
		CommandCollection Commands { get; }
	}
}
