/*
 * Wraps XmlTextWriter with indented output and adds the state that LTXmlWriterHelper queries: a
 * status text callback, an EmbedFiles flag, a list of XmlStatusInfo entries, an OverwriteType hook
 * and an optional service provider. The helper reaches these members only when its writer is this
 * type. GetService passes every request on to ServiceProvider.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Common.Xml
{
    public class LTXmlTextWriter : XmlTextWriter, ISetStatus, IServiceProvider
    {
        private SetStatusHandler m_statusHandler;
        /// <summary>
        /// Only stored here. LTXmlWriterHelper.EmbedFiles reads it.
        /// </summary>
        private bool m_EmbedFiles;

        public LTXmlTextWriter(TextWriter writer)
            : base(writer)
        {
            this.Formatting = Formatting.Indented;
        }

        /// <summary>
        /// The stream constructor fixes the encoding to UTF-8. The TextWriter constructor uses the
        /// writer's own encoding.
        /// </summary>
        public LTXmlTextWriter(Stream st)
            : base(st, Encoding.UTF8)
        {
            this.Formatting = Formatting.Indented;
        }

        /// <summary>
        /// Only the service provider is released, so XmlStatusInfoList can still be read after
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            this.m_ServiceProvider = null;
        }

        public SetStatusHandler StatusHandler
        {
            get
            {
                return m_statusHandler;
            }
            set
            {
                m_statusHandler = value;
            }
        }

        /// <summary>
        /// Forwards the text only; this writer has no progress callback.
        /// </summary>
        public void SetStatusText(String s)
        {
            if (m_statusHandler != null)
            {
                m_statusHandler(s);
            }
        }

        public bool EmbedFiles
        {
            get
            {
                return m_EmbedFiles;
            }
            set
            {
                m_EmbedFiles = value;
            }
        }

        public void AddXmlStatusInfo(XmlStatusInfoType type, String title, String message)
        {
            XmlStatusInfo info = new XmlStatusInfo(type, title, message);
            XmlStatusInfoList.Add(info);
            info.WriteTraceMessage();
        }

        /// <summary>
        /// LTXmlWriterHelper.AddStatusInfo with an exception ends here, for example when an
        /// attribute write fails.
        /// </summary>
        public void AddXmlStatusInfo(XmlStatusInfoType type, String title, String message, Exception exception)
        {
            XmlStatusInfo info = new XmlStatusInfo(type, title, message, exception);
            XmlStatusInfoList.Add(info);
            info.WriteTraceMessage();
        }

        /// <summary>
        /// Returns the runtime type, which the helper writes into the Type attribute. Override to
        /// record another type. A null o throws NullReferenceException, which is why the helper
        /// checks for null first.
        /// </summary>
        public virtual Type OverwriteType(object o)
        {
            return o.GetType();
        }

        private IServiceProvider m_ServiceProvider;

        private List<XmlStatusInfo> m_XmlStatusInfoList = new List<XmlStatusInfo>();

        public List<XmlStatusInfo> XmlStatusInfoList
        {
            get
            {
                return m_XmlStatusInfoList;
            }
        }

        public IServiceProvider ServiceProvider
        {
            get { return m_ServiceProvider; }
            set { m_ServiceProvider = value; }
        }

        /// <summary>
        /// Unlike EvtaRix, this writer never returns itself; every request goes to ServiceProvider,
        /// or yields null when none is set.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (m_ServiceProvider != null)
            {
                return m_ServiceProvider.GetService(serviceType);
            }
            return null;
        }

    }
}
