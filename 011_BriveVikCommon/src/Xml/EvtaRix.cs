/*
 * Wraps XmlTextReader so that each call to Read also updates a slash-separated path of the
 * elements that are currently open, available as CurrentPath. The reader also carries state that
 * the reading code shares: handlers and objects looked up by name, a list of status entries,
 * status and progress callbacks, a PerformanceMonitor slot, and a CreatedInstance event.
 * AddLocalName and RemoveLocalName keep the path in step with the node that Read has just reached.
 * GetService answers IXmlStatusLogger with the reader itself, so entries logged through that
 * interface land in the same list as AddXmlStatusInfo. Cleanup empties the two dictionaries, and
 * Dispose also drops every other reference.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Common.Xml
{
    public class EvtaRix : XmlTextReader, ISetStatus, IServiceProvider, IXmlStatusLogger, BriveVik.Common.ComponentModel.IServiceProviderSite
    {
        /// <summary>
        /// Holds the local names of the open elements, each preceded by '/', for example
        /// "/root/item". The field starts as null and becomes "" once the outermost element has
        /// closed.
        /// </summary>
        private string m_CurrentPath;
        /// <summary>
        /// Set when the element just read is self-closing. No EndElement node follows such an
        /// element, so the next Read has to pop its name.
        /// </summary>
        private bool m_lastElementWasEmpty;

        /// <summary>
        /// Keys use the dictionary's default comparer, so handler names are case-sensitive.
        /// </summary>
        private Dictionary<string, XmlReaderDelegate> handlers = new Dictionary<string, XmlReaderDelegate>();
        private Dictionary<string, Object> innerObjects = new Dictionary<string, Object>();
        private List<XmlStatusInfo> m_XmlStatusInfoList = new List<XmlStatusInfo>();

        private SetStatusHandler m_statusHandler;
        public SetSerializationProgressHandler m_progressHandler;

        /// <summary>
        /// Holds the MessageIds of unique messages that have already been logged. It is created on
        /// the first unique message.
        /// </summary>
        private HashSet<Object> m_messageIds;

        public EvtaRix(TextReader input) : base(input)
        {
            // With whitespace handling set to None, whitespace nodes never reach Read or the path
            // tracking.
            WhitespaceHandling = System.Xml.WhitespaceHandling.None;
        }

        public EvtaRix(Stream st)
            : base(st)
        {
            WhitespaceHandling = System.Xml.WhitespaceHandling.None;
        }

        /// <summary>
        /// Reflects the node that Read last returned. On a self-closing element the path still ends
        /// with that element's name, while on an end element the name has already been removed: on
        /// &lt;/item&gt; inside /root/item the value is "/root".
        /// </summary>
        public string CurrentPath
        {
            get
            {
                return m_CurrentPath;
            }
        }

        /// <summary>
        /// The base Read runs first so that NodeType and LocalName describe the new node. The path
        /// is updated even when base.Read returns false at end of input.
        /// </summary>
        public override bool Read()
        {
            bool bRes = base.Read();

            this.AddLocalName();

            return bRes;
        }

        private void AddLocalName()
        {
            // The pending pop must come before the push. For <a><b/><c/></a>, reading <b/> gives
            // "/a/b"; the next Read, positioned on <c>, first pops back to "/a" and then pushes,
            // giving "/a/c" rather than "/a/b/c".
            if (m_lastElementWasEmpty)
            {
                this.RemoveLocalName();
                m_lastElementWasEmpty = false;
            }

            if (this.NodeType == XmlNodeType.Element)
            {
                m_CurrentPath += "/" + this.LocalName;

                if (this.IsEmptyElement)
                {
                    m_lastElementWasEmpty = true;
                }
            }

            // A closing tag removes its element. The name check in RemoveLocalName applies here
            // because the flag was already cleared above.
            if (this.NodeType == XmlNodeType.EndElement)
            {
                this.RemoveLocalName();
            }
        }

        /// <summary>
        /// Drops the last path segment. The check is skipped while a self-closing element is being
        /// popped, because the reader is then already on the following node and its LocalName
        /// differs from the segment.
        /// </summary>
        private void RemoveLocalName()
        {
            string[] keys = m_CurrentPath.Split(new char[] { '/' });
            // Throws InvalidOperationException when a closing tag's local name is not the last
            // segment of the path.
            if ((keys[keys.GetUpperBound(0)] != this.LocalName) && (!m_lastElementWasEmpty))
            {
                throw new InvalidOperationException("Letztes Element stimmt nicht überein!");
            }

            // Split on '/' gives an empty first entry, so the rebuild starts at index 1 and stops
            // before the upper bound. For "/a/b" the keys are ["", "a", "b"], the upper bound is
            // 2, and only "a" is kept, giving "/a". For "/a" the result is "".
            m_CurrentPath = "";
            for (Int32 i = 1; i < keys.GetUpperBound(0); i++)
            {
                m_CurrentPath += "/" + keys[i];
            }
        }

        /// <summary>
        /// Bereinigt alles
        /// </summary>
        public void Cleanup()
        {
            // Only handlers and named objects are cleared. Status entries, callbacks and the
            // service provider are kept.
            handlers.Clear();
            innerObjects.Clear();
        }

        public void AddCustomHandler(String name, XmlReaderDelegate handler)
        {
            // Dictionary.Add throws ArgumentException for a name that is already registered, so
            // call RemoveCustomHandler first to replace a handler.
            handlers.Add(name, handler);
        }

        /// <summary>
        /// Returns null for an unknown name, whereas GetObject throws in that case.
        /// </summary>
        public XmlReaderDelegate GetCustomHandler(String name)
        {
            XmlReaderDelegate deleg;
            if (handlers.TryGetValue(name, out deleg))
            {
                return deleg;
            }

            return null;
        }

        public bool ContainsCustomHandler(String name)
        {
            return handlers.ContainsKey(name);
        }

        public bool RemoveCustomHandler(String name)
        {
            return handlers.Remove(name);
        }

        public void AddObject(String name, Object o)
        {
            innerObjects.Add(name, o);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an unknown name. Check with ContainsObject
        /// first when the object may be absent.
        /// </summary>
        public Object GetObject(String name)
        {
            return innerObjects[name];
        }

        public bool ContainsObject(String name)
        {
            return innerObjects.ContainsKey(name);
        }

        public bool RemoveObject(String name)
        {
            return innerObjects.Remove(name);
        }

        /// <summary>
        /// Returns t unchanged. Derived readers can override this to return a different type.
        /// </summary>
        public virtual Type OverwriteType(Type t)
        {
            return t;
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

        public SetSerializationProgressHandler SerializationProgressHandler
        {
            get
            {
                return m_progressHandler;
            }
            set
            {
                m_progressHandler = value;
            }
        }

        /// <summary>
        /// The text always goes to the status handler. Progress is reported only when
        /// GetPercentReady returns more than 0, so the default of -1 never reports progress, and 0
        /// is never reported either.
        /// </summary>
        public void SetStatusText(string s)
        {
            if (m_statusHandler != null)
            {
                m_statusHandler(s);
            }
            if (m_progressHandler != null)
            {
                int iPercent = GetPercentReady();
                if (iPercent > 0)
                {
                    m_progressHandler(iPercent);
                }
            }
        }

        /// <summary>
        /// Ermittelt den Füllstand des zugrundeliegenden Streams (in %)
        /// </summary>
        /// <remarks>
        /// Standardmäßig immer -1. Muss überschrieben werden, um tatsächlich etwas zurückzugeben.
        /// </remarks>
        /// <returns>ca. 0-100 (oder -1 falls nicht ermittelt werden kann)</returns>
        protected virtual int GetPercentReady()
        {
            return -1;
        }

        /// <summary>
        /// Both AddXmlStatusInfo and IXmlStatusLogger.Log append to this list. After Dispose the
        /// property returns null.
        /// </summary>
        public List<XmlStatusInfo> XmlStatusInfoList
        {
            get
            {
                return m_XmlStatusInfoList;
            }
        }

        /// <summary>
        /// Records a status entry of the reading (as the writer's AddXmlStatusInfo does).
        /// </summary>
        public void AddXmlStatusInfo(XmlStatusInfoType type, String title, String message)
        {
            XmlStatusInfo info = new XmlStatusInfo(type, title, message);
            m_XmlStatusInfoList.Add(info);
            info.WriteTraceMessage();
        }

        /// <summary>
        /// Reached through a cast or through GetService(typeof(IXmlStatusLogger)). A null argument
        /// is ignored. A unique message whose MessageId was already seen is dropped; entries that
        /// are not unique, or that have a null id, are always added.
        /// </summary>
        void IXmlStatusLogger.Log(XmlStatusLoggerArgs info)
        {
            if (info == null)
                return;
            if (info.IsUniqueMessage && (info.MessageId != null))
            {
                if (m_messageIds == null)
                    m_messageIds = new HashSet<Object>();
                if (m_messageIds.Contains(info.MessageId))
                    return;
                m_messageIds.Add(info.MessageId);
            }
            m_XmlStatusInfoList.Add(info.StatusInfo);
            info.StatusInfo.WriteTraceMessage();
            // Only Message and Warning entries call TraceHelper.Assert(), and they pass no
            // argument.
            if ((info.StatusInfo.XmlStatusInfoType == XmlStatusInfoType.Message) || (info.StatusInfo.XmlStatusInfoType == XmlStatusInfoType.Warning))
                TraceHelper.Assert();
        }

        public PerformanceMonitor PerformanceMonitor
        {
            get;
            set;
        }

        public event EventHandler<InstanceCreatedEventArgs> CreatedInstance;

        /// <summary>
        /// With no subscribers, no event-args object is created.
        /// </summary>
        public void FireCreatedInstance(Object o)
        {
            if (CreatedInstance == null)
                return;

            CreatedInstance(this, new InstanceCreatedEventArgs(o));
        }

        public class InstanceCreatedEventArgs : EventArgs
        {
            public Object CreatedInstance;

            public InstanceCreatedEventArgs(Object createdInstance)
            {
                CreatedInstance = createdInstance;
            }
        }

        private IServiceProvider m_ServiceProvider;

        public IServiceProvider ServiceProvider
        {
            get { return m_ServiceProvider; }
            set { m_ServiceProvider = value; }
        }

        /// <summary>
        /// IXmlStatusLogger is answered by the reader itself, and any other type goes to
        /// ServiceProvider. With no provider set, the result is null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IXmlStatusLogger))
            {
                return this;
            }
            if (m_ServiceProvider != null)
            {
                return m_ServiceProvider.GetService(serviceType);
            }
            return null;
        }

        /// <summary>
        /// The base reader is closed first and then all references are dropped; the disposing flag
        /// is not consulted. Afterwards XmlStatusInfoList is null and AddXmlStatusInfo throws
        /// NullReferenceException, so read any status entries before disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            this.CreatedInstance = null;

            this.Cleanup();
            this.m_ServiceProvider = null;
            this.m_XmlStatusInfoList = null;
            this.m_statusHandler = null;
            this.m_progressHandler = null;
            this.PerformanceMonitor = null;
            this.m_messageIds = null;
        }
    }
}
