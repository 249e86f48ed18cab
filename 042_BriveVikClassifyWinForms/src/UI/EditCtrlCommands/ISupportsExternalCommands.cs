/*
 * A contract for types that accept an externally supplied command through
 * ExternalCommandsInsertArgs.
 */
namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	public interface ISupportsExternalCommands
	{
		void AddCommandExternal(ExternalCommandsInsertArgs args);
	}
}
