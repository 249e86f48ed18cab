/*
 * Undo item for components that were added: undo marks each one Deleted and redo clears the flag
 * again. Components are sorted into three groups so that undo handles plain components first, then
 * control UI components, then data bindings, while redo works through the groups in the opposite
 * order.
 */
using System;
using System.Collections.Generic;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.UndoItems {
    sealed class SimpleAddUndo : IUndo, IDisposable, System.Collections.Generic.IEnumerable<ILTComponent> {
        /// <summary>
        /// Components in the order they were passed to Add or the constructor; the enumerator
        /// exposes this list as it currently stands, and undo and redo reverse it.
        /// </summary>
        List<ILTComponent> _Components = new List<ILTComponent>();
        EMDocument _Document;

        public SimpleAddUndo(EMDocument doc) {
            this._Document = doc;
        }

        public SimpleAddUndo(EMDocument doc, ILTComponent component)
            : this(doc) {
            this.Add(component);
        }

        public void Add(ILTComponent component) {
            this._Components.Add(component);
        }

        public IEnumerator<ILTComponent> GetEnumerator() {
            return _Components.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        public void DoUndo() {
            // Reversing in place flips the list on every call: for components added as A, B, C,
            // undo walks C, B, A within each group and the following redo walks A, B, C again.
            _Components.Reverse();
            List<ILTComponent> normalComponents = new List<ILTComponent>();
            List<ILTComponent> uiComponent = new List<ILTComponent>();
            List<ILTComponent> dbComponents = new List<ILTComponent>();
            foreach (ILTComponent comp in _Components) {
                // The IDataBinding test comes first, so a component that is also IControlUI is
                // handled as a data binding.
                if (comp is IDataBinding) {
                    dbComponents.Add(comp);
                }
                else if (comp is IControlUI) {
                    uiComponent.Add(comp);
                }
                else {
                    normalComponents.Add(comp);
                }
            }
            foreach (ILTComponent comp in normalComponents) {
                comp.Deleted = true;
            }
            foreach (ILTComponent comp in uiComponent) {
                comp.Deleted = true;
            }
            foreach (ILTComponent comp in dbComponents) {
                comp.Deleted = true;
            }
        }

        public void DoRedo() {
            _Components.Reverse();
            List<ILTComponent> normalComponents = new List<ILTComponent>();
            List<ILTComponent> uiComponent = new List<ILTComponent>();
            List<ILTComponent> dbComponents = new List<ILTComponent>();
            foreach (ILTComponent comp in _Components) {
                if (comp is IDataBinding) {
                    dbComponents.Add(comp);
                }
                else if (comp is IControlUI) {
                    uiComponent.Add(comp);
                }
                else {
                    normalComponents.Add(comp);
                }
            }
            // The groups are processed in the opposite order to DoUndo: data bindings, then
            // control UI, then everything else.
            foreach (ILTComponent comp in dbComponents) {
                comp.Deleted = false;
            }
            foreach (ILTComponent comp in uiComponent) {
                comp.Deleted = false;
            }
            foreach (ILTComponent comp in normalComponents) {
                comp.Deleted = false;
            }
        }

        public void Dispose() {
            this._Document = null;
            this._Components.Clear();
        }
    }
}
