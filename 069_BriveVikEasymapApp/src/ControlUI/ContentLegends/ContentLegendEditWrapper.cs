/*
 * Presents a windowless component as an ILTComponent for a property-page editor. Name, caption,
 * change notifications and commands are forwarded to the wrapped component. The attributes keep
 * the node hidden and prevent it from being reordered, made visible or renamed through the UI. XML
 * serialization is refused in both directions.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Winforms.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.WindowlessComponents;
using System.Xml.Schema;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.ContentLegends
{
    [Editor(typeof(ContentLegendEditWrapperEditor), typeof(WinformsPropertyPageEditor))]
    [PreventChangeVisible]
    [PreventReorder]
    [HideNode]
    [DisallowUIChangeCaption]
    class ContentLegendEditWrapper: ILTComponent, IXmlSerializable, IDisposable, ICommandSupport
    {
        public ContentLegendEditWrapper(WindowlessComponent wc)
        {
            if (wc == null)
                throw new ArgumentNullException();

            this.WindowlessComponent = wc;
            // This fallback name appears only while the wrapped component has no name, or after
            // Dispose has cleared it.
            this.Name = "ContentLegendEditWrapper";
        }

        public void Dispose()
        {
            // Going through the setter detaches the Changed handler, so a disposed wrapper stops
            // forwarding change events.
            this.WindowlessComponent = null;
            this.RaiseDisposed();
        }

        private WindowlessComponent _wc;
        public WindowlessComponent WindowlessComponent
        {
            get { return this._wc; }
            // Detaching from the old component before storing the new one keeps the handler
            // subscribed to at most one component, and only once.
            private set
            {
                this.DetachWindowlessComponent();
                this._wc = value;
                this.AttachWindowlessComponent();
            }
        }

        private void AttachWindowlessComponent()
        {
            if (this.WindowlessComponent != null)
                this.WindowlessComponent.Changed += this.WindowlessComponent_Changed;
        }

        private void DetachWindowlessComponent()
        {
            if (this.WindowlessComponent != null)
                this.WindowlessComponent.Changed -= this.WindowlessComponent_Changed;
        }

        private string _name;
        /// <summary>
        /// The stored name is used only when the wrapped component is absent or its Name is null.
        /// </summary>
        public string Name { get { return this.WindowlessComponent?.Name ?? this._name; } set { this._name = value; } }

        /// <summary>
        /// Assignments are ignored, so the caption always comes from the wrapped component.
        /// </summary>
        public string Caption { get { return this.WindowlessComponent?.Caption; } set { } }

        public event LTComponentChangedEventHandler Changed;
        private void WindowlessComponent_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Re-raises the event with the wrapper as sender and passes the original arguments
            // unchanged.
            Changed?.Invoke(this, e);
        }

        public bool Deleted { get { return false; } set { } }

        public event EventHandler Disposed;
        private void RaiseDisposed()
        {
            this.Disposed?.Invoke(this, EventArgs.Empty);
        }

        public bool IsDisposed { get { return false; } }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        public void WriteXml(XmlWriter writer)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// This reads the wrapped component directly, with no null check, so it depends on Dispose
        /// not having run.
        /// </summary>
        public CommandCollection Commands => this.WindowlessComponent.Commands;


    }
}
