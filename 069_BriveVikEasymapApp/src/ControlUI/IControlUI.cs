/*
 * Contract for a control's user interface: it is bound to its document or to a component, then
 * prepared, inserted, removed, activated and deactivated, and it is serialized as XML.
 */
using System;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.ControlUI {

    public interface IControlUI : ILTComponent, IXmlSerializable, IDisposable {

        EMDocument Document { get; set; }

        string ControlName { get; set; }

        void Bind();
        void Bind(ILTComponent o);

        void PrepareUI();
        void InsertUI();
        void RemoveUI();

        void Activate();
        void Deactivate();

        bool ActivateControl();
    }
}
