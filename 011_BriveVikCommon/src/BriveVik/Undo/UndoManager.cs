/*
 * Paired Begin/End hooks around saving and restoring state, built on the update events, plus an
 * enum naming the Undo and Redo directions.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;

namespace BriveVik.Undo
{
    public interface ISerializationUndoSupport : IUpdateSupport
    {
        void BeginSaveState();
        void EndSaveState();

        void BeginRestoreState();
        void EndRestoreState();
    }

    public enum UndoAction
    {
        Undo,
        Redo
    }
}
