/*
 * Event data naming an IUndo entry and whether it runs as redo.
 */
using System;

namespace BriveVik.Undo
{
    public class ExecuteUndoArgs : EventArgs
    {
        public IUndo CurrentUndo;
        public bool IsRedo;
    }
}
