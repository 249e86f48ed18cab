using System;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.DataBinding
{
    /// <summary>
    /// Base of the document's data bindings: links two document components by name (BindFrom,
    /// BindTo). The names are saved with the binding ("BindFrom"/"BindTo" attributes) and resolved
    /// against the document in Bind; the document's DataBindingManager holds the bindings.
    /// </summary>
    public abstract class BaseDataBinder : LTComponent, IDataBinding
    {
        #region Fields
        private EMDocument m_Document;
        private string m_BindFrom;
        private string m_BindTo;
        #endregion

        #region Construction
        protected BaseDataBinder()
        {
        }

        protected BaseDataBinder(EMDocument doc)
        {
            m_Document = doc;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The document whose components the names are resolved against.
        /// </summary>
        public EMDocument Document
        {
            get { return m_Document; }
            set
            {
                if (m_Document == value)
                {
                    return;
                }
                m_Document = value;
                OnDocumentChanged();
            }
        }

        /// <summary>
        /// Name of the source component.
        /// </summary>
        public string BindFrom
        {
            get { return m_BindFrom; }
            set
            {
                if (m_BindFrom == value)
                {
                    return;
                }
                string oldValue = m_BindFrom;
                m_BindFrom = value;
                RaisePropertyChanged("BindFrom", oldValue, value);
            }
        }

        /// <summary>
        /// Name of the target component.
        /// </summary>
        public string BindTo
        {
            get { return m_BindTo; }
            set
            {
                if (m_BindTo == value)
                {
                    return;
                }
                string oldValue = m_BindTo;
                m_BindTo = value;
                RaisePropertyChanged("BindTo", oldValue, value);
            }
        }

        /// <summary>
        /// True when Dispose releases the binding (UnBind) before the component is disposed.
        /// </summary>
        protected virtual bool UnbindAtDispose
        {
            get { return false; }
        }

        /// <summary>
        /// True when saving checks that both named ends still exist in the document; a missing end
        /// is reported to the trace, the binding is still written.
        /// </summary>
        protected virtual bool VerifyPropertiesOnSerialization
        {
            get { return true; }
        }
        #endregion

        #region Binding
        /// <summary>
        /// Gives the binding a caption from the captions of the two bound components (their names
        /// where the document does not know them).
        /// </summary>
        protected void GenerateAutoCaption()
        {
            string from = m_Document?.FindNamedObject(m_BindFrom)?.Caption ?? m_BindFrom;
            string to = m_Document?.FindNamedObject(m_BindTo)?.Caption ?? m_BindTo;
            Caption = string.Format("{0} -> {1}", from, to);
        }

        protected virtual void OnDocumentChanged()
        {
        }

        public abstract void Bind();

        public abstract void UnBind();

        /// <summary>
        /// Equal when the other binding is of the same type and links the same names.
        /// </summary>
        public virtual bool IsEqualTo(IDataBinding b)
        {
            if (b == null || b.GetType() != GetType())
            {
                return false;
            }
            return string.Equals(BindFrom, b.BindFrom, StringComparison.Ordinal)
                && string.Equals(BindTo, b.BindTo, StringComparison.Ordinal);
        }
        #endregion

        #region XML
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            if (VerifyPropertiesOnSerialization && Document != null && !Deleted)
            {
                TraceHelper.Assert(BindFrom == null || Document.FindNamedObject(BindFrom) != null,
                    "Bindung " + GetType().Name + ": BindFrom '" + BindFrom + "' nicht gefunden", false);
                TraceHelper.Assert(BindTo == null || Document.FindNamedObject(BindTo) != null,
                    "Bindung " + GetType().Name + ": BindTo '" + BindTo + "' nicht gefunden", false);
            }

            helper.WriteAttributeString("BindFrom", BindFrom);
            helper.WriteAttributeString("BindTo", BindTo);
            helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            m_BindFrom = helper.GetAttribute("BindFrom");
            m_BindTo = helper.GetAttribute("BindTo");
            helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }
        #endregion

        #region IDisposable
        public override void Dispose()
        {
            if (UnbindAtDispose && !IsDisposed)
            {
                try
                {
                    UnBind();
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceAndReportError("BaseDataBinder.Dispose: UnBind", ex);
                }
            }
            base.Dispose();
        }
        #endregion
    }
}
