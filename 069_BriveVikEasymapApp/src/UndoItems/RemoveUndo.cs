/*
 * Undo item that puts a removed windowless component back into its former container at its former
 * index; redo does nothing.
 */
using System;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.UndoItems {
    sealed class RemoveUndo : IUndo, IDisposable {
        WindowlessContainer _OldContainer;
        WindowlessComponent _Wc;
        int _oldPosition;

        public RemoveUndo(WindowlessContainer oldContainer, int position, WindowlessComponent wc) {
            this._OldContainer = oldContainer;
            this._Wc = wc;
            this._oldPosition = position;
        }

        public WindowlessComponent RemovedComponent {
            get { return _Wc; }
        }

        public void DoUndo() {
            if (this._OldContainer != null) {
                // Read before the component is detached from any current parent, so InsertChild
                // places it with the location it had when the undo started.
                ParallelogramF location = _Wc.Location;
                if (_Wc.Parent !=null) {
                    _Wc.Parent.RemoveChild(_Wc);
                }
                _OldContainer.InsertChild(_oldPosition, _Wc, location);
            }
        }

        public void DoRedo() { }

        /// <summary>
        /// Once _OldContainer is null, a later DoUndo does nothing.
        /// </summary>
        public void Dispose() {
            _Wc = null;
            _OldContainer = null;
        }
    }
}
