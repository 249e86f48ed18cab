/*
 * Undo item for one named property of any object: the value is read and written through
 * reflection, and its XML snapshot and restore are handled by SaveComponentStateUndo.
 */
using System;
using BriveVik.Common;
using BriveVik.Undo;
using System.Reflection;
using BriveVik.Common.Xml;
using System.Xml.Serialization;

namespace BriveVik.Easymap.App.UndoItems {
    public class SaveComponentPropertyUndo : SaveComponentStateUndo {
        object _component;
        string _property;
        PropertyInfo _pi;

        private void ActionAfterRestore(object restoredValue) {
            // The PropertyInfo is looked up lazily by name on the component's runtime type.
            if (_pi == null) InitPropertyInfo();
            _pi.SetValue(_component, restoredValue, null);
        }

        private IXmlSerializable FuncGetCurrentObject() {
            if (_pi == null) InitPropertyInfo();
            object currentValue = _pi.GetValue(_component, null);
            return currentValue as IXmlSerializable;
        }

        private void InitPropertyInfo() {
            _pi = _component.GetType().GetProperty(_property);
        }

        public SaveComponentPropertyUndo(object component, string property, IServiceProvider serviceProvider) {
            this._component = component;
            this._property = property;
            // Must follow the field assignments, because Init calls FuncGetCurrentObject at once
            // to snapshot the value; a value that is not IXmlSerializable yields null and no
            // snapshot.
            Init(FuncGetCurrentObject, ActionAfterRestore, serviceProvider);
        }
    }
}
