using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.UpgradeWizard
{
    /// <summary>
    /// One step of the document upgrade: changes the XML of a document whose version lies in
    /// [DocVersionMin, DocVersionMax] so that it reads as version DocVersionMaxUpgraded. The
    /// upgrade wizard runs the steps in order on the XmlDocument before the document is read.
    /// </summary>
    public abstract class XmlDocUpgradeItem
    {
        /// <param name="docVersionMin">Lowest document version the step applies to.</param>
        /// <param name="docVersionMax">Highest document version the step applies to.</param>
        /// <param name="docVersionMaxUpgraded">Document version after the step.</param>
        protected XmlDocUpgradeItem(Version docVersionMin, Version docVersionMax, Version docVersionMaxUpgraded)
        {
            m_DocVersionMin = docVersionMin;
            m_DocVersionMax = docVersionMax;
            m_DocVersionMaxUpgraded = docVersionMaxUpgraded;
        }

        #region Properties
        public Version DocVersionMin
        {
            get { return m_DocVersionMin; }
        }

        public Version DocVersionMax
        {
            get { return m_DocVersionMax; }
        }

        public Version DocVersionMaxUpgraded
        {
            get { return m_DocVersionMaxUpgraded; }
        }

        /// <summary>
        /// Name of the step in messages.
        /// </summary>
        public virtual string Caption
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Messages of the step (UpgradeHelper.AddXmlStatusInfo), shown after loading.
        /// </summary>
        public List<XmlStatusInfo> StatusInfos { get; } = new List<XmlStatusInfo>();
        #endregion

        /// <summary>
        /// True when the document version lies in the step's range (both bounds inclusive).
        /// </summary>
        public virtual bool CheckUpgrade(Version docVersion)
        {
            return docVersion != null && docVersion >= m_DocVersionMin && docVersion <= m_DocVersionMax;
        }

        /// <summary>
        /// Runs the step on the document XML.
        /// </summary>
        public UpgradeResult RunUpgrade(IWin32Window wnd, XmlDocument doc)
        {
            System.Diagnostics.Trace.TraceInformation("UpgradeWizard.RunUpgrade: {0}", GetType().Name);
            return UpgradeXMLDoc(wnd, doc);
        }

        #region Overrideables
        protected abstract UpgradeResult UpgradeXMLDoc(IWin32Window wnd, XmlDocument doc);
        #endregion

        #region Attributes
        protected Version m_DocVersionMin;

        protected Version m_DocVersionMax;

        protected Version m_DocVersionMaxUpgraded;
        #endregion
    }
}
