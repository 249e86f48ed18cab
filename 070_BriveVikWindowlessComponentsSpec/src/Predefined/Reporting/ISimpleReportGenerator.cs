/*
 * Contract that takes a map-based report, exposes its page count, and hands out each page as a
 * windowless component to be released later.
 */
using System.Xml.Serialization;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
    public interface ISimpleReportGenerator
    {
        IMapBasedReport Report
        {
            get;
            set;
        }

        int PageCount
        {
            get;
        }

        WindowlessComponent GetPage(int i);

        void ReleasePage(WindowlessComponent wc);
    }
}
