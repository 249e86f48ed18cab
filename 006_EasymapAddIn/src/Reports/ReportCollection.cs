using System;
using System.Runtime.InteropServices;
using Easymap.AddIn.Common;
using BriveVik.Easymap.App.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace Easymap.AddIn.Reports
{
    /// <summary>
    /// The reports of a document (the document's reports manager).
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IReportCollection))]
    public sealed class ReportCollection : BaseObject, COM.IReportCollection
    {
        internal ReportCollection(Document doc) { Document = doc; }

        /// <summary>
        /// The current document
        /// </summary>
        public Document Document { get; private set; }

        public Report this[int index]
        {
            get
            {
                return Creator.Current.CreateWrapper(
                                   Document.EMDocument.ReportsManager.Items[index], Document, false) as Report;
            }
        }

        public int Count
        {
            get { return Document.EMDocument.ReportsManager.Items.Count; }
        }

        /// <summary>
        /// Makes the report show the page (report item) whose tag is the key, as the page view
        /// of the report does; a null key ends the page view. False when the report has no page
        /// with this key.
        /// </summary>
        public bool SetReportItem(Report report, string key)
        {
            report.VerifyNotNull();
            var r = report.EMReport;
            if (key == null)
            {
                r.SimulateCurrentPage = null;
            }
            else
            {
                int page = r.GetPageIndexFromTag(key);
                if (page < 0) return false;
                r.SimulateCurrentPage = page;
            }
            if (r.WindowlessComponent != null) r.WindowlessComponent.Invalidate();
            return true;
        }

        public override void Dispose()
        {
            Document = null;
            base.Dispose();
        }
    }
}
