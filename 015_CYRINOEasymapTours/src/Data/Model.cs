/*
 * Declares the planning and distance modes.
 */
using CYRINO.XServer.Client;
using BriveVik.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Data.Common;
using CYRINO.Easymap.Tours.UI;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Interfaces;

namespace CYRINO.Easymap.Tours.Data
{
    /// <summary>
    /// Balance is the base default; Workload alone creates new unplanned-visit tables.
    /// </summary>
    public enum TourPlanMode { Balance, Workload }

    internal enum DistanceMode { Direct, Road }
}
