/*
 * Wraps its base structure as a document component. Setting Name, Caption or Deleted raises
 * Changed with the matching category, but only when the value really differs. Dispose runs at most
 * once and then raises Disposed. XML persistence carries just the Name and Caption attributes, and
 * ReadXml assigns through the base properties, so loading raises no Changed events.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Aggregation.Physical.VirtualAdapterStructures.LatLon
{
    /// <summary>
    /// <see cref="DataSourceBasedLatLonAdapterStructure2"/> als Komponente des Dokuments (Name, Anzeigename,
    /// Löschzustand, Änderungsereignisse).
    /// </summary>
    public class DataSourceBasedLatLonAdapterStructure2Component : DataSourceBasedLatLonAdapterStructure2, ILTComponent
    {
        /// <summary>
        /// The delete state lives only here, and neither ReadXml nor WriteXml persists it, so a
        /// loaded component starts as not deleted.
        /// </summary>
        private bool m_deleted;

        public DataSourceBasedLatLonAdapterStructure2Component()
        {
        }

        public event LTComponentChangedEventHandler Changed;

        public event EventHandler Disposed;

        public override string Name
        {
            get { return base.Name; }
            set
            {
                // An equal value returns early, so listeners get no Changed event for an
                // assignment that changes nothing.
                if (base.Name == value)
                    return;
                base.Name = value;
                OnChanged(ChangeCategory.NameChanged);
            }
        }

        public override string Caption
        {
            get { return base.Caption; }
            set
            {
                if (base.Caption == value)
                    return;
                base.Caption = value;
                OnChanged(ChangeCategory.CaptionChanged);
            }
        }

        public bool Deleted
        {
            get { return m_deleted; }
            set
            {
                if (m_deleted == value)
                    return;
                m_deleted = value;
                OnChanged(ChangeCategory.DeleteStateChanged);
            }
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Raises Changed synchronously on the caller's thread with a new args object that carries
        /// the category.
        /// </summary>
        protected virtual void OnChanged(ChangeCategory category)
        {
            if (Changed != null)
                Changed(this, new LTComponentChangedEventArgs(category));
        }

        public override void Dispose()
        {
            // Repeated calls return here, so base.Dispose and the Disposed event happen once.
            // IsDisposed is set only after base.Dispose returns, so if the base throws it stays
            // false.
            if (IsDisposed)
                return;
            base.Dispose();
            IsDisposed = true;
            if (Disposed != null)
                Disposed(this, EventArgs.Empty);
        }

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Gespeichert werden Name und Anzeigename; der Distriktspeicher wird über die Bindungen des
        /// Dokuments wieder zugewiesen.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            string name = reader.GetAttribute("Name");
            // An absent or empty Name attribute keeps the current name, whereas Caption below is
            // taken even when it is empty.
            if (!string.IsNullOrEmpty(name))
                base.Name = name;
            string caption = reader.GetAttribute("Caption");
            if (caption != null)
                base.Caption = caption;
            // This must be read before ReadStartElement, which moves the reader past the start
            // tag; a self-closing element has no end element to consume.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (!isEmpty)
            {
                // Any child content is skipped, which matches WriteXml writing attributes only.
                while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
                    reader.Skip();
                reader.ReadEndElement();
            }
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Name", Name);
            // A null Caption writes no attribute, so reading the element back leaves the caption
            // as it was.
            if (Caption != null)
                writer.WriteAttributeString("Caption", Caption);
        }

        #endregion
    }
}
