/*
 * Groups undo entries into a nested unit: entries are pushed onto an undo stack, and the container
 * is itself an IUndo, so it can be pushed into another container. Undo pops every entry, calls its
 * DoUndo and moves it to the redo stack, and Redo does the reverse. When a manager is set, it is
 * told before and after each step and before and after the container as a whole. Subclasses hook
 * in through the OnBefore and OnAfter methods, and Dispose releases all entries and detaches the
 * container.
 */
using System.Collections.Generic;
using System.Diagnostics;


namespace BriveVik.Undo
{

    [DebuggerDisplay("Name={Name}, Type={GetType()}")]
    public class UndoContainer : IUndo
    {

        #region Attributes

        #region -- Member ------

        private string name;

        protected internal bool DisallowRedo { get; set; }

        protected UndoManager UndoManager { get; private set; }

        protected Stack<IUndo> undoStack = new Stack<IUndo>();
        protected Stack<IUndo> redoStack = new Stack<IUndo>();
        private object m_parent;
        private bool m_Closed;

        #endregion


        public UndoContainer(UndoManager manager, object parent, string Name)
        {
            name = Name;
            m_parent = parent;

            UndoManager = manager;
        }

        #endregion

        #region Properties

        public object Parent
        {
            get { return m_parent; }
            protected internal set { m_parent = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        public bool Closed
        {
            get { return m_Closed; }
            set { m_Closed = value; }
        }

        public object Operation { get; set; }

        public Stack<IUndo> UndoStack
        {
            get { return undoStack; }
        }

        public Stack<IUndo> RedoStack
        {
            get { return redoStack; }
        }
        #endregion

        public void Push(IUndo undo)
        {
            undoStack.Push(undo);
        }

        internal void PushBottom(IUndo undo)
        {
            // Rebuilds the stack so the new item ends up at the bottom: it is pushed first, then
            // the old items are pushed, bottom first. This keeps the order of the existing items,
            // so for a stack with C on top of B, the result has C on top, then B, then the new
            // item.
            var oldstack = new Stack<IUndo>();
            oldstack.Push(undo);

            foreach (var old in new Stack<IUndo>(undoStack))
                oldstack.Push(old);

            undoStack = oldstack;
        }

        public IUndo Pop()
        {
            return undoStack.Pop();
        }

        public int Count
        {
            get { return undoStack.Count; }
        }

        public IUndo Peek()
        {
            return undoStack.Peek();
        }

        #region IUndo-Interface

        public void DoUndo()
        {
            Undo();
        }

        public void Undo()
        {
            OnBeforeUndo();

            FireBeforeExecute(this, false);

            // The live stack is swapped for a fresh one before the loop, so the loop works off the
            // local reference; the entry pushed last runs first, so entries are undone in reverse
            // order of pushing.
            var stack = undoStack;
            Common.Logging.TraceHelper.Assert(stack != null);

            undoStack = new Stack<IUndo>();

            while (stack != null && stack.Count > 0)
            {
                var undo = stack.Pop();

                FireBeforeExecute(undo, false);

                // The after event fires even if DoUndo throws; the exception then leaves the loop
                // before this entry reaches the redo stack.
                try
                {
                    undo.DoUndo();
                }
                finally
                {
                    FireAfterExecute(undo, false);
                }

                // redoStack is not reset first, so entries already on it stay beneath those moved
                // here.
                redoStack.Push(undo);             
                undoStack.Clear();
            }

            FireAfterExecute(this, false);

            OnAfterUndo();            
        }

        /// <summary>
        /// Sends the event to the manager with this container as the source; without a manager
        /// nothing is reported.
        /// </summary>
        protected void FireBeforeExecute(IUndo undo, bool isRedo)
        {
            if (UndoManager == null)
                return;

            UndoManager.FireBeforeExecute(this, undo, isRedo);
        }

        protected void FireAfterExecute(IUndo undo, bool isRedo)
        {
            if (UndoManager == null)
                return;

            UndoManager.FireAfterExecute(this, undo, isRedo);
        }

        protected virtual void OnBeforeUndo()
        {           
        }

        protected virtual void OnAfterUndo()
        {           
        }

        public void DoRedo()
        {
            Redo();
        }

        public void Redo()
        {
            OnBeforeRedo();

            FireBeforeExecute(this, true);

            // Mirrors Undo: the redo stack is taken and replaced, and each entry is popped, redone
            // and pushed back onto the undo stack. For a stack with B on top of A, Undo leaves A
            // on top of B in the redo stack, and Redo restores B on top of A.
            var stack = redoStack;
            Common.Logging.TraceHelper.Assert(stack != null);

            redoStack = new Stack<IUndo>();

            while (stack != null && stack.Count > 0)
            {
                var undo = stack.Pop();

                FireBeforeExecute(undo, true);

                try
                {
                    undo.DoRedo();
                }
                finally
                {
                    FireAfterExecute(undo, true);
                }

                undoStack.Push(undo);
                redoStack.Clear();
            }

            FireAfterExecute(this, true);

            OnAfterRedo();
        }

        protected virtual void OnBeforeRedo()
        {
          
        }

        protected virtual void OnAfterRedo()
        {
            
        }

        #endregion

        /// <summary>
        /// Reports whether any non-container entry exists at any depth, so containers holding only
        /// empty containers count as empty. For example, a container whose only entry is an empty
        /// UndoContainer returns false, while one that also holds any plain IUndo returns true.
        /// </summary>
        public bool ContainsItemsRecursive()
        {
            if (undoStack.Count == 0)
                return false;

            foreach (var undo in undoStack)
            {
                if (undo is UndoContainer)
                {
                    var result = ((UndoContainer)undo).ContainsItemsRecursive();
                    if (result == true)
                        return result;
                }
                else
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Disposes the entries on both stacks, including nested containers, then nulls the stacks,
        /// parent, manager and operation. The container must not be used afterwards, since Push,
        /// Pop, Count and Peek would hit a null stack.
        /// </summary>
        public void Dispose()
        {
            if (undoStack != null)
            {
                foreach (var undo in undoStack)
                    if (undo != null)
                        undo.Dispose();
            }

            if (redoStack != null)
            {
                foreach (var undo in redoStack)
                    if (undo != null)
                        undo.Dispose();
            }

            m_parent = null;
            UndoManager = null;
            undoStack = null;
            redoStack = null;
            Operation = null;
        }
    }
}
