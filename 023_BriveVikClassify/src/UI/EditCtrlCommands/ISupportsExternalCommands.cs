/*
 * Implemented by edit controls that accept commands inserted from outside through
 * ExternalCommandsInsertArgs.
 */
namespace BriveVik.Classify.UI.EditCtrlCommands {
    public interface ISupportsExternalCommands {
        void AddCommandExternal(ExternalCommandsInsertArgs args);
    }

}
