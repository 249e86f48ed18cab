/*
 * Undo entries that switch an automatic synchronisation off or on instead of changing data; a
 * subclass supplies the two switches and a name. When a BeginUndo marker is pushed before a group
 * of items and an EndUndo marker after it, undoing pops the EndUndo marker first, which disables
 * sync, and pops the BeginUndo marker last, which enables it again. Redo runs the opposite way, so
 * sync stays off while the group replays. GeneralAutoSyncUndo wraps two delegates as those
 * switches.
 */
using System;

namespace BriveVik.Undo.Special
{
    public abstract class AutoSyncUndo : IUndo
    {
        public enum Mode
        {
            BeginUndo, EndUndo,

            // Further names the callers use: the marker added first and the one added last.
            Undo = BeginUndo, Redo = EndUndo,
            BeginUpdate = BeginUndo, EndUpdate = EndUndo,
            AvoidSynchronisation = BeginUndo, SynchonisationNeeded = EndUndo,
            ChangeImmediateToAfter = BeginUndo, ChangeImmediateAfterToImmediate = EndUndo
        }

        private Mode m_mode;
        private string m_actionID;

        protected AutoSyncUndo(Mode mode, string actionID)
        {
            m_mode = mode;
            m_actionID = actionID;
        }

        public Mode GetMode()
        {
            return m_mode;
        }

        protected string GetActionID()
        {
            return m_actionID;
        }

        public string UndoName
        {
            get
            {
                return GetUndoName();
            }
        }

        protected abstract void DiasableAutoSync();
        protected abstract void EnableAutoSync();
        protected abstract string GetUndoName();

        public void DoUndo()
        {
            if (m_mode == Undo.Special.AutoSyncUndo.Mode.EndUndo)
                this.DiasableAutoSync();
            else
                this.EnableAutoSync();
        }

        public void DoRedo()
        {
            if (m_mode == Undo.Special.AutoSyncUndo.Mode.EndUndo)
                this.EnableAutoSync();
            else
                this.DiasableAutoSync();
        }

        public abstract void Dispose();
    }

    public class GeneralAutoSyncUndo : AutoSyncUndo
    {
        public GeneralAutoSyncUndo(Mode mode, Action disableAction, Action enableAction, string actionID)
            : base(mode, actionID)
        {
            m_disableAction = disableAction;
            m_enableAction = enableAction;
        }

        protected override string GetUndoName()
        {
            return "Allgemeines Unterbinden einer Aktion während des Undos";
        }

        protected override void DiasableAutoSync()
        {
            if (m_disableAction != null)
                m_disableAction();
        }

        protected override void EnableAutoSync()
        {
            if (m_enableAction != null)
                m_enableAction();
        }

        /// <summary>
        /// After Dispose both delegates are null, so later DoUndo or DoRedo calls on this entry do
        /// nothing.
        /// </summary>
        public override void Dispose()
        {
            m_disableAction = null;
            m_enableAction = null;
        }

        private Action m_disableAction;
        private Action m_enableAction;
    }
}
