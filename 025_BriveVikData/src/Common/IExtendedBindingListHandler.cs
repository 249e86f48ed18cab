/*
 * Receives the start and the end of a batch update as two separate calls.
 */
namespace BriveVik.Data.Common
{
    public interface IExtendedBindingListHandler
    {
        void HandleBeginBatchUpdate();
        void HandleEndBatchUpdate();
    }
}
