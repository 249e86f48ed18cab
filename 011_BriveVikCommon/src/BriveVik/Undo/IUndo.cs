/*
 * Contracts for disposable undo entries with DoUndo and DoRedo, state saving into an UndoManager,
 * and BeginContainer/EndContainer bracketing.
 */
using System;

namespace BriveVik.Undo
{
    public interface IUndo : IDisposable
    {
        void DoUndo();
        void DoRedo();
    }

    public interface IUndoSupport
    {
        void SaveUndoState(UndoManager m);
    }

    public interface IUndoTarget
    {
        void BeginContainer(string Name, UndoContainer newContainer = null);
        void EndContainer();
    }
}
