/*
 * Undo item for a reordering of one child inside a WindowlessComponentCollection. The operation
 * and the child's index before and after are recorded at construction; DoUndo applies the inverse
 * move and DoRedo repeats the original one. MoveUp and MoveDown undo each other, while the three
 * absolute moves are undone with MoveChildTo back to the old index. Errors other than
 * NotImplementedException are traced and not rethrown.
 */
using System;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using BriveVik.Common;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.UndoItems {
    public class WindowlessComponentCollectionUndo : IUndo, IDisposable {
        WindowlessComponentCollection _wcc;
        WindowlessComponent _child;
        /// <summary>
        /// Index of the child before the move; m_nIndexAfter at -1 means that no target index was
        /// given.
        /// </summary>
        int m_nIndexBefore = 0;
        int m_nIndexAfter = -1;
        WindowlessComponentCollectionOp _operation = WindowlessComponentCollectionOp.MoveDown;

        public WindowlessComponentCollectionUndo(WindowlessComponentCollection wcc, WindowlessComponentCollectionOp operation, WindowlessComponent child, int indexBefore, int indexAfter) {
            this._wcc = wcc;
            this._child = child;
            this.m_nIndexBefore = indexBefore;
            this.m_nIndexAfter = indexAfter;
            _operation = operation;
            // Checked only here; the Operation setter can change the operation later without this
            // check.
            if (_operation == WindowlessComponentCollectionOp.MoveChildTo && m_nIndexAfter == -1) {
                throw new Exception("Wenn Operation==WindowlessComponentCollectionOp.MoveChildTo, muss IndexAfter angegeben werden");
            }
        }

        public WindowlessComponentCollectionUndo(WindowlessComponentCollection wcc, WindowlessComponentCollectionOp operation, WindowlessComponent child, int indexBefore)
            : this(wcc, operation, child, indexBefore, -1) {
        }

        public WindowlessComponentCollectionUndo(WindowlessComponentCollection wcc, WindowlessComponentCollectionOp operation, WindowlessComponent child)
            : this(wcc, operation, child, 0) {
            // Runs after the chained constructors, so the 0 passed on is replaced by the child's
            // current index; the item must be built before the move for this to be the old index.
            this.m_nIndexBefore = _wcc.IndexOf(child);
        }

        public WindowlessComponentCollectionOp Operation {
            get { return _operation; }
            set { _operation = value; }
        }

        public string Caption {
            get {
                return String.Format(UndoItems_Resources.UmsortierenVon0, _child.Caption);
            }
        }

        public void DoUndo() {
            try {
                switch (_operation) {
                    // Relative moves are undone with their opposite, so a MoveDown is reversed by
                    // MoveUp and a MoveUp by MoveDown.
                    case WindowlessComponentCollectionOp.MoveDown:
                        _wcc.MoveUp(this._child);
                        break;
                    case WindowlessComponentCollectionOp.MoveUp:
                        _wcc.MoveDown(this._child);
                        break;
                    case WindowlessComponentCollectionOp.MoveToBegin:
                    case WindowlessComponentCollectionOp.MoveToEnd:
                    case WindowlessComponentCollectionOp.MoveChildTo:
                        // MoveToBegin, MoveToEnd and MoveChildTo are all undone by moving back to
                        // indexBefore. When the child had moved toward the start, the target grows
                        // by one: before 5 and after 2 gives 6. With indexAfter left at -1, every
                        // non-negative indexBefore gets the +1, except for MoveToEnd, whose undo
                        // always moves toward the start.
                        int ind = m_nIndexBefore;
                        if (m_nIndexBefore > m_nIndexAfter && _operation != WindowlessComponentCollectionOp.MoveToEnd) {
                            ind++;
                        }
                        _wcc.MoveChildTo(_child, ind);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            catch (NotImplementedException) {
                // Rethrown so that an unknown operation reaches the caller instead of being traced
                // like other errors.
                throw;
            }
            catch (Exception ex) {
                // Any other error is passed to TraceHelper.TraceError and not rethrown.
                TraceHelper.TraceError(ex, true);
            }
        }

        public void DoRedo() {
            try {
                switch (_operation) {
                    case WindowlessComponentCollectionOp.MoveDown:
                        _wcc.MoveDown(this._child);
                        break;
                    case WindowlessComponentCollectionOp.MoveUp:
                        _wcc.MoveUp(this._child);
                        break;
                    // The absolute moves other than MoveChildTo are simply repeated, so they need
                    // no stored index.
                    case WindowlessComponentCollectionOp.MoveToBegin:
                        _wcc.MoveToBegin(this._child);
                        break;
                    case WindowlessComponentCollectionOp.MoveToEnd:
                        _wcc.MoveToEnd(this._child);
                        break;
                    case WindowlessComponentCollectionOp.MoveChildTo:
                        // The target is the recorded after index, plus one when the child moved
                        // toward the end: before 2 and after 5 gives MoveChildTo(child, 6), while
                        // before 5 and after 2 gives 2.
                        int ind = m_nIndexAfter;
                        if (m_nIndexBefore < m_nIndexAfter) {
                            ind++;
                        }
                        _wcc.MoveChildTo(_child, ind);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            catch (NotImplementedException) {
                throw;
            }
            catch (Exception ex) {
                TraceHelper.TraceError(ex, true);
            }
        }

        public void Dispose() {
            this._child = null;
            this._wcc = null;
        }
    }
}
