/*
 * Gives a report page settable access to its report component and its document.
 */
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting.DataBindings;
using BriveVik.Easymap.App.UndoItems;
using BriveVik.Easymap.Controls;
#nullable enable
namespace BriveVik.Easymap.App.Reporting.UI {
    internal interface IReportPage {
        EMReportComponent Report { get; set; }

        EMDocument Document { get; set; }
    }
}
