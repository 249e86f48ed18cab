/*
 * Keeps an object's state as an XML string and restores it by deserialising that string and
 * passing the result to a caller-supplied action. Built from a fixed object it supports only undo;
 * built from a getter, DoUndo first serialises the current state so that DoRedo can go back to it.
 * One Init overload must run from a constructor before either method is called.
 */
using System;
using BriveVik.Undo;
using BriveVik.Common.Xml;
using System.Xml.Serialization;

namespace BriveVik.Easymap.App.UndoItems {
    public class SaveComponentStateUndo : IUndo, IDisposable {
        /// <summary>
        /// State captured at construction; stays null when the getter returned null, and undo then
        /// passes null to the action.
        /// </summary>
        string _objState;
        /// <summary>
        /// Filled only by DoUndo in getter mode; before that DoRedo passes null to the action.
        /// </summary>
        string _objStateForRedo;
        Action<object> _actionAfterRestore;
        Func<IXmlSerializable> _funcGetCurrentObject;
        IServiceProvider _ServiceProvider;

        protected SaveComponentStateUndo() { }

        public SaveComponentStateUndo(IXmlSerializable obj, Action<object> actionAfterRestore, IServiceProvider serviceProvider) {
            Init(obj, actionAfterRestore, serviceProvider);
        }

        protected void Init(IXmlSerializable obj, Action<object> actionAfterRestore, IServiceProvider serviceProvider) {
            if (obj == null) throw new ArgumentNullException("obj");
            if (actionAfterRestore == null) throw new ArgumentNullException("actionAfterRestore");
            _ServiceProvider = serviceProvider;
            // Only the serialised form is kept, not the object itself.
            this._objState = ObjectToStringConverter.ToXmlString(obj, serviceProvider);
            _actionAfterRestore = actionAfterRestore;
        }

        public SaveComponentStateUndo(Func<IXmlSerializable> funcGetCurrentObject, Action<object> actionAfterRestore, IServiceProvider serviceProvider) {
            Init(funcGetCurrentObject, actionAfterRestore, serviceProvider);
        }

        protected void Init(Func<IXmlSerializable> funcGetCurrentObject, Action<object> actionAfterRestore, IServiceProvider serviceProvider) {
            if (funcGetCurrentObject == null) throw new ArgumentNullException("funcGetCurrentObject");
            if (actionAfterRestore == null) throw new ArgumentNullException("actionAfterRestore");
            _ServiceProvider = serviceProvider;
            _funcGetCurrentObject = funcGetCurrentObject;
            IXmlSerializable currentObject = _funcGetCurrentObject();
            if (currentObject != null) {
                this._objState = ObjectToStringConverter.ToXmlString(currentObject, serviceProvider);
            }
            _actionAfterRestore = actionAfterRestore;
        }

        public void DoUndo() {
            if (_funcGetCurrentObject != null) {
                IXmlSerializable currentObject = _funcGetCurrentObject();
                // Serialises whatever the getter returns now, so redo returns to the state that
                // existed before this undo.
                _objStateForRedo = ObjectToStringConverter.ToXmlString(currentObject, this._ServiceProvider);
            }
            IXmlSerializable restoredObject = (_objState == null)? null : ObjectToStringConverter.FromXmlString(_objState, _ServiceProvider);
            _actionAfterRestore(restoredObject);
        }

        public void DoRedo() {
            // Without a getter no redo state is ever captured, so redo does nothing.
            if (_funcGetCurrentObject == null) return;
            IXmlSerializable restoredObject = (_objStateForRedo == null)? null : ObjectToStringConverter.FromXmlString(_objStateForRedo, _ServiceProvider);
            _actionAfterRestore(restoredObject);
        }

        public void Dispose() {
            _objState = null;
            _objStateForRedo = null;
            _actionAfterRestore = null;
            _funcGetCurrentObject = null;
        }
    }
}
