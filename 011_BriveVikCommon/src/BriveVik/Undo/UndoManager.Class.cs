using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BriveVik.Undo
{
    /// <summary>
    /// Records the document's changes as undo steps. An operation is bracketed by BeginContainer
    /// and EndContainer; the undo steps added in between (AddUndo, AddUndoDirect) go into that
    /// container, nested operations into nested containers. Each finished top-level operation is
    /// one entry of UndoContainers; Undo takes back the newest one. While it is taken back, it is
    /// the open container: what its steps record goes into it (UndoContainer drops it, CreateUndo
    /// takes its delete step from it for the redo).
    /// While recording is off (Enabled false, a blocking operation, or a redo running), Begin-
    /// and EndContainer are only counted so that they stay paired.
    /// </summary>
    public class UndoManager : IUndoTarget, IDisposable
    {
        /// <summary>
        /// Raised by Changed when the history was cleared; UndoWasBlocked if that happened
        /// because of an operation that cannot be undone.
        /// </summary>
        public class UndoClearedEventArgs : EventArgs
        {
            public UndoClearedEventArgs(bool undoWasBlocked)
            {
                UndoWasBlocked = undoWasBlocked;
            }

            public bool UndoWasBlocked { get; private set; }
        }

        /// <summary>
        /// A top-level operation that starts or ends; Canceled if it ended by CancelContainer.
        /// </summary>
        public class UndoContainerEventArgs : EventArgs
        {
            public UndoContainerEventArgs(UndoContainer undoContainer, bool canceled)
            {
                UndoContainer = undoContainer;
                Canceled = canceled;
            }

            public UndoContainer UndoContainer { get; private set; }

            public bool Canceled { get; private set; }
        }

        private readonly Stack<UndoContainer> m_undoContainers = new Stack<UndoContainer>();
        private readonly Stack<UndoContainer> m_redoContainers = new Stack<UndoContainer>();
        // open containers, innermost on top
        private readonly Stack<UndoContainer> m_open = new Stack<UndoContainer>();
        // Begin/EndContainer calls counted while recording is off
        private int m_notRecordedDepth;
        private int m_blockingDepth;
        private bool m_enabled = true;
        private bool m_redoInProgress;

        public UndoManager()
        {
        }

        #region Events

        /// <summary>The undo history changed (step added, undone, cleared).</summary>
        public event EventHandler Changed;

        /// <summary>A change was made while recording was off, so it cannot be undone.</summary>
        public event EventHandler UndoSkipped;

        public event EventHandler<UndoContainerEventArgs> StartingOperation;

        public event EventHandler<UndoContainerEventArgs> EndingOperation;

        /// <summary>Before an undo; setting Cancel stops it.</summary>
        public event EventHandler<BeginUndoEventArgs> BeginUndo;

        /// <summary>After an undo.</summary>
        public event EventHandler EndUndo;

        /// <summary>Before each single step of an undo or redo.</summary>
        public event EventHandler<ExecuteUndoArgs> BeforeExecute;

        /// <summary>After each single step of an undo or redo.</summary>
        public event EventHandler<ExecuteUndoArgs> AfterExecute;

        #endregion

        #region Properties

        /// <summary>False switches recording off.</summary>
        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        /// <summary>True while an undo is executed.</summary>
        public bool UndoInProgress { get; private set; }

        /// <summary>True between BeginBlockingUndo and EndBlockingUndo.</summary>
        public bool IsBlockingUndoStarted
        {
            get { return m_blockingDepth > 0; }
        }

        /// <summary>True if there is a finished operation to take back.</summary>
        public bool CanUndo
        {
            get { return m_undoContainers.Count > 0 && m_open.Count == 0 && !UndoInProgress; }
        }

        /// <summary>True if there is an undone operation to redo.</summary>
        public bool CanRedo
        {
            get { return m_redoContainers.Count > 0 && m_open.Count == 0 && !UndoInProgress; }
        }

        /// <summary>The finished (and the running) top-level operations, newest on top.</summary>
        public Stack<UndoContainer> UndoContainers
        {
            get { return m_undoContainers; }
        }

        /// <summary>The undone operations, newest on top.</summary>
        public Stack<UndoContainer> RedoContainers
        {
            get { return m_redoContainers; }
        }

        /// <summary>
        /// The innermost open container; without one, the newest finished operation (Closed); null
        /// if there is none.
        /// </summary>
        public UndoContainer CurrentUndoContainer
        {
            get
            {
                if (m_open.Count > 0)
                {
                    return m_open.Peek();
                }
                return m_undoContainers.Count > 0 ? m_undoContainers.Peek() : null;
            }
        }

        private bool IsRecording
        {
            get { return m_enabled && m_blockingDepth == 0 && !m_redoInProgress; }
        }

        #endregion

        #region Operations

        public void BeginContainer(string Name, UndoContainer newContainer = null)
        {
            if (!IsRecording || m_notRecordedDepth > 0)
            {
                m_notRecordedDepth++;
                return;
            }

            // containers closed from outside (Closed = true) take no further steps
            while (m_open.Count > 0 && m_open.Peek().Closed)
            {
                Trace.TraceWarning("UndoManager: container '{0}' was closed without EndContainer.", m_open.Peek().Name);
                UndoContainer closed = m_open.Pop();
                if (m_open.Count == 0)
                {
                    FinishOperation(closed, false);
                }
            }

            UndoContainer parent = m_open.Count > 0 ? m_open.Peek() : null;
            UndoContainer container = newContainer ?? new UndoContainer(this, parent, Name);
            if (newContainer != null)
            {
                container.Parent = parent;
                if (container.Name == null)
                {
                    container.Name = Name;
                }
            }
            container.Closed = false;

            if (parent != null)
            {
                parent.Push(container);
                m_open.Push(container);
                return;
            }

            m_undoContainers.Push(container);
            m_open.Push(container);
            StartingOperation?.Invoke(this, new UndoContainerEventArgs(container, false));
        }

        public void EndContainer()
        {
            if (m_notRecordedDepth > 0)
            {
                m_notRecordedDepth--;
                return;
            }
            if (m_open.Count == 0)
            {
                Trace.TraceWarning("UndoManager: EndContainer without BeginContainer.");
                return;
            }

            UndoContainer container = m_open.Pop();
            container.Closed = true;
            if (m_open.Count == 0)
            {
                FinishOperation(container, false);
            }
        }

        /// <summary>
        /// Ends the innermost open container and drops it with the steps it recorded (they are not
        /// executed). Replaces EndContainer.
        /// </summary>
        public void CancelContainer()
        {
            if (m_notRecordedDepth > 0)
            {
                m_notRecordedDepth--;
                return;
            }
            if (m_open.Count == 0)
            {
                Trace.TraceWarning("UndoManager: CancelContainer without BeginContainer.");
                return;
            }

            UndoContainer container = m_open.Pop();
            container.Closed = true;
            if (m_open.Count > 0)
            {
                RemoveFromStack(m_open.Peek().UndoStack, container);
            }
            else
            {
                RemoveTopLevel(container);
                EndingOperation?.Invoke(this, new UndoContainerEventArgs(container, true));
            }
            // a container that recorded nothing leaves the history as it was: no Changed, as at BeginContainer and EndContainer
            bool recorded = container.UndoStack.Count > 0;
            container.Dispose();
            if (recorded)
            {
                OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Takes back the changes recorded so far in the innermost open container (e.g. when a
        /// dialog is cancelled); the container stays open and is ended as usual.
        /// </summary>
        public void CancelCurrentContainer()
        {
            if (m_notRecordedDepth > 0 || m_open.Count == 0)
            {
                return;
            }

            UndoContainer container = m_open.Peek();
            bool undoInProgress = UndoInProgress;
            UndoInProgress = true;
            try
            {
                container.Undo();
            }
            finally
            {
                UndoInProgress = undoInProgress;
            }
            container.RedoStack.Clear();
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Records an undo step: in the open container, or as an operation of its own named name.
        /// A marker (AutoSyncUndo) only goes into an open container.
        /// </summary>
        public void AddUndo(string name, IUndo undo)
        {
            if (undo == null)
            {
                return;
            }
            if (!IsRecording || m_notRecordedDepth > 0)
            {
                UndoSkipped?.Invoke(this, EventArgs.Empty);
                return;
            }
            if (m_open.Count == 0 || m_open.Peek().Closed)
            {
                // a marker brackets the steps of an operation; alone it is no step
                if (undo is Special.AutoSyncUndo)
                {
                    return;
                }
                BeginContainer(name, null);
                m_open.Peek().Push(undo);
                OnChanged(EventArgs.Empty);
                EndContainer();
                return;
            }
            m_open.Peek().Push(undo);
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Records an undo step in the open container (an operation of its own if none is open).
        /// </summary>
        public void AddUndoDirect(IUndo undo)
        {
            AddUndo(null, undo);
        }

        /// <summary>
        /// Takes back the newest operation. It can be redone unless discard is set.
        /// </summary>
        public void Undo(bool discard = false)
        {
            if (UndoInProgress || m_undoContainers.Count == 0)
            {
                return;
            }

            BeginUndoEventArgs args = new BeginUndoEventArgs(UndoAction.Undo);
            BeginUndo?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }

            UndoContainer container = m_undoContainers.Pop();
            if (m_open.Contains(container))
            {
                // an operation still running is taken back as a whole
                Trace.TraceWarning("UndoManager: undo of the running operation '{0}'.", container.Name);
                m_open.Clear();
                container.Closed = true;
            }

            container.Closed = false;
            m_open.Push(container);
            UndoInProgress = true;
            try
            {
                container.Undo();
            }
            finally
            {
                UndoInProgress = false;
                m_open.Clear();
                container.Closed = true;
            }

            if (discard)
            {
                container.Dispose();
            }
            else
            {
                m_redoContainers.Push(container);
            }

            EndUndo?.Invoke(this, EventArgs.Empty);
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Executes the newest undone operation again.
        /// </summary>
        public void Redo()
        {
            if (UndoInProgress || m_redoContainers.Count == 0)
            {
                return;
            }

            BeginUndoEventArgs args = new BeginUndoEventArgs(UndoAction.Redo);
            BeginUndo?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }

            UndoContainer container = m_redoContainers.Pop();
            UndoInProgress = true;
            m_redoInProgress = true;
            try
            {
                container.Redo();
            }
            finally
            {
                UndoInProgress = false;
                m_redoInProgress = false;
            }
            m_undoContainers.Push(container);

            EndUndo?.Invoke(this, EventArgs.Empty);
            OnChanged(EventArgs.Empty);
        }

        /// <summary>Empties the undo and redo history.</summary>
        public void Clear()
        {
            ClearHistory();
            OnChanged(new UndoClearedEventArgs(false));
        }

        /// <summary>
        /// Begins an operation that cannot be undone: the history is cleared and nothing is
        /// recorded until EndBlockingUndo. Calls may be nested.
        /// </summary>
        public void BeginBlockingUndo(string actionName)
        {
            m_blockingDepth++;
            if (m_blockingDepth == 1)
            {
                Trace.TraceInformation("UndoManager: '{0}' cannot be undone, undo history cleared.", actionName);
                ClearHistory();
                OnChanged(new UndoClearedEventArgs(true));
            }
        }

        public void EndBlockingUndo()
        {
            if (m_blockingDepth > 0)
            {
                m_blockingDepth--;
            }
        }

        public void FireBeforeExecute(UndoContainer container, IUndo undo, bool isRedo)
        {
            BeforeExecute?.Invoke(container, new ExecuteUndoArgs() { CurrentUndo = undo, IsRedo = isRedo });
        }

        public void FireAfterExecute(UndoContainer container, IUndo undo, bool isRedo)
        {
            AfterExecute?.Invoke(container, new ExecuteUndoArgs() { CurrentUndo = undo, IsRedo = isRedo });
        }

        #endregion

        #region Helpers

        private void FinishOperation(UndoContainer container, bool canceled)
        {
            // an operation that recorded nothing but markers is no undo step; one that did makes the undone ones unreachable
            if (!HoldsSteps(container))
            {
                RemoveTopLevel(container);
            }
            else
            {
                ClearRedo();
            }
            EndingOperation?.Invoke(this, new UndoContainerEventArgs(container, canceled));
        }

        // true if the container holds a step other than a marker, at any depth
        private static bool HoldsSteps(UndoContainer container)
        {
            return container.UndoStack.Any(_u => _u is UndoContainer c ? HoldsSteps(c) : !(_u is Special.AutoSyncUndo));
        }

        private void RemoveTopLevel(UndoContainer container)
        {
            if (m_undoContainers.Count > 0 && m_undoContainers.Peek() == container)
            {
                m_undoContainers.Pop();
                return;
            }
            if (m_undoContainers.Contains(container))
            {
                UndoContainer[] rest = m_undoContainers.Where(_c => _c != container).Reverse().ToArray();
                m_undoContainers.Clear();
                foreach (UndoContainer c in rest)
                {
                    m_undoContainers.Push(c);
                }
            }
        }

        private static void RemoveFromStack(Stack<IUndo> stack, IUndo undo)
        {
            if (!stack.Contains(undo))
            {
                return;
            }
            IUndo[] rest = stack.Where(_u => _u != undo).Reverse().ToArray();
            stack.Clear();
            foreach (IUndo u in rest)
            {
                stack.Push(u);
            }
        }

        private void ClearRedo()
        {
            foreach (UndoContainer c in m_redoContainers)
            {
                c.Dispose();
            }
            m_redoContainers.Clear();
        }

        private void ClearHistory()
        {
            foreach (UndoContainer c in m_undoContainers)
            {
                if (!m_open.Contains(c))
                {
                    c.Dispose();
                }
            }
            m_undoContainers.Clear();
            ClearRedo();
        }

        protected virtual void OnChanged(EventArgs e)
        {
            Changed?.Invoke(this, e);
        }

        #endregion

        public void Dispose()
        {
            ClearHistory();
            m_open.Clear();
            m_notRecordedDepth = 0;
        }
    }
}
