/*
 * BeginBatchUpdate and EndBatchUpdate bracket a batch, and BatchUpdateInProgress reports whether
 * one is open.
 */
namespace BriveVik.Common.Interfaces
{
    public interface IBatchUpdate
    {
        void BeginBatchUpdate();

        bool BatchUpdateInProgress { get; }

        void EndBatchUpdate();
    }
}
