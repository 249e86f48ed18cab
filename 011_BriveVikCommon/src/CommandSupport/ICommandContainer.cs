/*
 * Exposes a container's child commands as a CommandCollection.
 */
namespace BriveVik.Common.CommandSupport
{
	public interface ICommandContainer
	{
		CommandCollection Items { get; }
	}
}
