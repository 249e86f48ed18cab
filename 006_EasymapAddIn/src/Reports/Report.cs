using System.Runtime.InteropServices;
using Easymap.AddIn.Common;
using BriveVik.Easymap.App.Reporting;

namespace Easymap.AddIn.Reports
{
    /// <summary>
    /// A report of the document (wraps the program's report component). Its pages come from the
    /// report's iteration controller; the master is the container whose content each page shows.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IReport))]
    [ComSourceInterfaces(typeof(COM.LTComponentEvents))]
    public class Report : LTComponent, COM.IReport
    {
        internal Report()
        { }

        internal EMReportComponent EMReport
        {
            get { return (EMReportComponent)Component; }
        }

        public WindowlessComponent Master
        {
            get { return Creator.Current.CreateWrapper(EMReport.Master, Document, false) as WindowlessComponent; }
        }
    }
}
