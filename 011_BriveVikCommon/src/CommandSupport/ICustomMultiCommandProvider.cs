/*
 * Factory interface that builds a MultiCommand for multiple selections.
 */
namespace BriveVik.Common.CommandSupport
{
	public interface ICustomMultiCommandProvider
	{
		MultiCommand CreateMultiCommand();
	}
}
